/*
 * Sets the animator's isRunning flag each time the attached state is entered.
 */
using UnityEngine;

public class TriggerRun : StateMachineBehaviour {

	public TriggerRun () : base()
	{
	}

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetBool ("isRunning", true); 
	}

}
