/*
 * Given a collider whose rigidbody carries a CALDAZACharacterController, switches that character
 * to the PISS idle; a null collider, a missing rigidbody or a missing controller does nothing.
 */
using UnityEngine;

public class PissTrigger : MonoBehaviour
{
	public void Piss(Collider2D collider)
	{
		if(collider == null || collider.attachedRigidbody == null)
			return;
		
		CALDAZACharacterController characterController = collider.attachedRigidbody.GetComponent<CALDAZACharacterController>();
		if(characterController == null)
			return;
		
		characterController.caldazaAnimationController.Idle(IDLE_TYPE.PISS);
	}
}
