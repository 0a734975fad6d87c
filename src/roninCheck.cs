/*
 * Clears the animator's isRonin flag whenever the owning state exits.
 */
using UnityEngine;

public class roninCheck : StateMachineBehaviour {

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetBool ("isRonin", false); 
	}
}
