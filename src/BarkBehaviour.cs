/*
 * Locks out player control while this animator state plays. On entry it saves the camera
 * raycaster's enabled flag and the character's input flag, then turns both off. On exit it
 * restores both saved values and clears the animation controller's cinematic flag. The saved
 * values sit in instance fields, so each exit depends on the entry that ran before it.
 */
using UnityEngine;

public class BarkBehaviour : StateMachineBehaviour
{
    protected CALDAZACharacterController characterController;
	protected CALDAZAAnimationController animationController;
	private bool inputControlled;
	private bool touchInputControlled;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
    {
		// The flag is saved before it is disabled, so exit restores whatever state came before
		// rather than forcing raycasting back on.
		touchInputControlled = CameraController.instance.raycaster.enabled;
		CameraController.instance.raycaster.enabled = false;

		animationController = animator.GetComponentInParent<CALDAZAAnimationController>();
        characterController = animationController.characterController;
        inputControlled = characterController.inputControled;
        characterController.inputControled = false;
    }

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
    {
        // The controllers are looked up again here, so only the two saved flags carry over from
        // entry.
        animationController = animator.GetComponentInParent<CALDAZAAnimationController>();
        characterController = animationController.characterController;
        characterController.inputControled = inputControlled;
		CameraController.instance.raycaster.enabled = touchInputControlled;
		animationController.cinematic = false;
    }
}
