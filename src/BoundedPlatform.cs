/*
 * Keeps a platform inside the given bounds. For area bounds it rewrites the rigidbody velocity
 * only when the next step would leave the area. Other bounds clamp each requested move and then
 * coast with decaying velocity.
 */
using UnityEngine;

public class BoundedPlatform : CorePlatform {

	public AbstractMovementBounds bounds;
	[HideInInspector]
	public Vector2 lastInBoundsPosition;
	public float decelerationRate;
	[HideInInspector]
	public bool animationOverride = false;
	
	protected Vector2 boundedVelocity = new Vector2(0, 0);

	protected override void Awake () {
		base.Awake();
		Teleport(bounds.StartPosition(position));
        position = bounds.StartPosition(position);
        lastInBoundsPosition = position;
    }

    protected override void FixedUpdate () {
		if (bounds is AreaMovementBounds) {
			Vector2 vel = _masterRigidBody.velocity;
			// The step leaves the area, so the velocity becomes the offset to the position the
			// bounds allow.
			if (!bounds.OverlapPoint(position + vel * Time.fixedDeltaTime)) {
				_masterRigidBody.velocity = bounds.Advance(vel, position) - position;
			}
		} else {
			if ((positionChanged == true) && (animationOverride == false)) {
				position = bounds.MovePoint(lastInBoundsPosition, _moveToPosition);
				boundedVelocity = position - lastInBoundsPosition;
			} else {
				// Decay is per second: a rate of 0.1 keeps 10% of the speed after one second.
				boundedVelocity *= Mathf.Pow(decelerationRate, Time.fixedDeltaTime);

				if (Mathf.Abs(boundedVelocity.magnitude) < 0.01f) {
					boundedVelocity = Vector2.zero;
					_masterRigidBody.velocity = Vector2.zero;
				}

				if (boundedVelocity != Vector2.zero) {
					position = bounds.Advance(boundedVelocity, lastInBoundsPosition);
					boundedVelocity = position - lastInBoundsPosition;
				}
			}
		} 

		base.FixedUpdate();
		// Recorded after the base step, so the next clamp starts from the position actually
		// reached.
		lastInBoundsPosition = position;
	}
}
