/*
 * Moves an object under parent: either the body owning a collider, so a whole physics object moves
 * together, or the fixed target.
 */
using UnityEngine;

public class ReparentTrigger : MonoBehaviour
{
	public Transform parent;
	public Transform target;

	public void Reparent(Collider2D collider)
	{
		if (collider.attachedRigidbody != null) {
			collider.attachedRigidbody.transform.SetParent(parent);
		} else {
			collider.transform.SetParent(parent);
		}
	}

	public void Reparent()
	{
		target.SetParent(parent);
	}
}
