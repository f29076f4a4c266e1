/*
 * Plays a random jump sound when the state is entered, keeping the animation controller found
 * above the animator in a field.
 */
using UnityEngine;

public class JumpBehaviour : StateMachineBehaviour
{
    protected CALDAZAAnimationController animationController;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animationController = animator.GetComponentInParent<CALDAZAAnimationController>();
        animationController.jumpAudioSource.PlayRandom();
    }
}
