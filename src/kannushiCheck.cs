/*
 * Clears the animator's isKannushi flag whenever the owning state exits.
 */
using UnityEngine;

public class kannushiCheck : StateMachineBehaviour {
	
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetBool ("isKannushi", false); 
	}
}
