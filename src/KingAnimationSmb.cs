/*
 * When the animator enters the state named walkAnimation, this sets the animated object's local
 * scale to (-1, 1, 1) and activates the parent's MovingObject, so it begins moving along its
 * spline. Exiting does nothing.
 */
using UnityEngine;

public class KingAnimationSmb : StateMachineBehaviour {

    const string walkAnimation = "4 walk like boss";
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

        if (stateInfo.shortNameHash == Animator.StringToHash(walkAnimation)) {
                animator.transform.localScale = new Vector3(-1, 1, 1);
                animator.transform.parent.GetComponent<MovingObject>().ActivateMovement();
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

        


    }
}
