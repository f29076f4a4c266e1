/*
 * Base for regions that confine a 2D position; subclasses clamp moves and steps, while overlap
 * tests default to true and showing does nothing.
 */
using UnityEngine;

public abstract class AbstractMovementBounds : MonoBehaviour {

	public abstract Vector2 StartPosition(Vector2 position);
	public abstract Vector2 MovePoint(Vector2 from, Vector2 to);
	public abstract Vector2 Advance(Vector2 velocity, Vector2 lastPosition);

	public virtual bool OverlapPoint(Vector2 point) {
		return true;
	}

	public virtual void ShowBounds() {
		
	}

	public virtual void HideBounds() {

	}
}
