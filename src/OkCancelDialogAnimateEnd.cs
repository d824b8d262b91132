/*
 * A state machine behaviour that sets the animator's "animating" bool parameter to true when its
 * state is entered and to false when the state exits.
 */
using UnityEngine;

public class OkCancelDialogAnimateEnd : StateMachineBehaviour {
	public bool animating = true;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		animator.SetBool("animating", true);
	    base.OnStateEnter(animator, stateInfo, layerIndex);
	}

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		animator.SetBool("animating", false);
	    base.OnStateExit(animator, stateInfo, layerIndex);
	}
}
