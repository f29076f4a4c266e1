/*
 * Plays a random sniffing sound from the parent animation controller each time the state is
 * entered.
 */
using UnityEngine;

public class SniffingBehaviour : StateMachineBehaviour
{
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		animator.GetComponentInParent<CALDAZAAnimationController> ().sniffingAudioSource.PlayRandom ();
    }
}
