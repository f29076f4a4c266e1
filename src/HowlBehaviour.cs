/*
 * Plays a random howl sound from the parent animation controller each time the animator enters
 * this state.
 */
using UnityEngine;

public class HowlBehaviour : StateMachineBehaviour
{
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		animator.GetComponentInParent<CALDAZAAnimationController> ().howlAudioSource.PlayRandom ();
    }
}
