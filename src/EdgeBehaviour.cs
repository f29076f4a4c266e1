using UnityEngine;

public class EdgeBehaviour : StateMachineBehaviour
{
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		// Throws if no CALDAZAAnimationController is above the animator.
		animator.GetComponentInParent<CALDAZAAnimationController> ().edgeAudioSource.PlayRandom ();
    }
}
