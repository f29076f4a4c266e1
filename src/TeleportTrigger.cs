/*
 * On trigger entry, teleports a rigidbody-backed object implementing ITeleportable to
 * teleportTarget's position and, when that body is a character, forces a camera update.
 */
using UnityEngine;

[RequireComponent(typeof(UnityEngine.Collider2D))]
public class TeleportTrigger : MonoBehaviour
{
	public Transform teleportTarget;

	private void OnTriggerEnter2D(UnityEngine.Collider2D collider)
	{
		if (collider.attachedRigidbody == null) {
			return;
		}

		ITeleportable teleportable = collider.attachedRigidbody.GetComponent(typeof(ITeleportable)) as ITeleportable;
		if (teleportable == null) {
			return;
		}
		teleportable.Teleport(teleportTarget.position);
		
		var character = collider.attachedRigidbody.GetComponent<CALDAZACharacterController>();
		if (character != null) {
			CameraController.ForceUpdate();
		}
	}
}
