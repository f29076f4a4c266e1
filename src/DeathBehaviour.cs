/*
 * When the death state starts, saves the character's input flag and time scale, disables input,
 * slows the character to a time scale of 0.1, plays the death audio and starts a death camera
 * transition. The transition callback sends OnTriggerExit2D to every active collider overlapping
 * the character's trigger, then invokes onDeathComplete. Nothing in this class restores the saved
 * values; exit only looks up the controllers again.
 */
using UnityEngine;
using System;

public class DeathBehaviour : StateMachineBehaviour
{
    /// <summary>
    /// Static callback raised at the end of the death transition; it may be null.
    /// </summary>
    public static Action onDeathComplete;
	protected CALDAZACharacterController characterController;
	protected CALDAZAAnimationController animationController;
	/// <summary>
	/// The values saved on death are kept in static fields, so code outside the behaviour can read
	/// them.
	/// </summary>
	public static bool inputControlled;
	public static float characterTimeScale;
	
	public AudioClip customAudioClip;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animationController = animator.GetComponentInParent<CALDAZAAnimationController>();
		characterController = animationController.characterController;
		inputControlled = characterController.inputControled;
		characterTimeScale = characterController.timeScale;
		characterController.inputControled = false;
		characterController.timeScale = 0.1f;
		animationController.normalDeathAudioSource.PlayRandom();
		// The custom clip plays on its own source, on top of the random normal death sound.
		if(customAudioClip != null)
		{
			animationController.customDeathAudioSource.clip = customAudioClip;
			animationController.customDeathAudioSource.Play();
		}
		CameraController.ShowTransition (true, stateInfo.length, characterController.trigger.transform, () => {
			// Send trigger exits to overlapping colliders so they don't interfere with later parts of the animation
			CircleCollider2D col = characterController.trigger as CircleCollider2D;
			// A zero direction and distance turn the cast into an overlap test of the trigger
			// circle at its world position, offset included.
			RaycastHit2D[] hits = Physics2D.CircleCastAll(col.transform.position + (Vector3)col.offset, col.radius, Vector2.zero, 0, characterController.triggerMask);
			for (int i = 0; i < hits.Length; ++i) 
            {
				if (hits[i].collider == null)
					continue;
				// Disabled colliders and inactive objects get no exit message.
				if (!hits[i].collider.enabled || !hits[i].collider.gameObject.activeInHierarchy)
					continue;

				hits[i].collider.SendMessage("OnTriggerExit2D", col);
			}

            if(onDeathComplete != null)
            {
                onDeathComplete();
            }
        }, TransitionType.DEATH);
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animationController = animator.GetComponentInParent<CALDAZAAnimationController>();
		characterController = animationController.characterController;
	}
}
