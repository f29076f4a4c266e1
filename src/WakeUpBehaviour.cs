/*
 * Plays a random wake-up sound when the state starts and clears the animation controller's
 * cinematic flag when the state ends.
 */
using UnityEngine;

public class WakeUpBehaviour : StateMachineBehaviour
{
    protected CALDAZACharacterController characterController;
    protected CALDAZAAnimationController animationController;

	private bool inputControlled;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		animator.GetComponentInParent<CALDAZAAnimationController> ().wakeUpAudioSource.PlayRandom ();
    }

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Looked up at exit because entry does not store the controller.
        animationController = animator.GetComponentInParent<CALDAZAAnimationController>();
		animationController.cinematic = false;
    }
}
