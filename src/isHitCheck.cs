/*
 * Clears the animator's isHit flag whenever the owning state exits.
 */
using UnityEngine;

public class isHitCheck : StateMachineBehaviour {

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetBool ("isHit", false); 
	}
}
