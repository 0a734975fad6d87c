/*
 * Clears the animator's isShinobi flag whenever the owning state exits.
 */
using UnityEngine;

public class shinobiCheck : StateMachineBehaviour {

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetBool ("isShinobi", false); 
	}
}
