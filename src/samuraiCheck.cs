/*
 * Clears the animator's isSamurai flag whenever the owning state exits.
 */
using UnityEngine;

public class samuraiCheck : StateMachineBehaviour {

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetBool ("isSamurai", false); 
	}
}
