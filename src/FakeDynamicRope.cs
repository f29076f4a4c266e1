/*
 * Fakes a sagging rope between two handles. Awake creates a middle handle as a child and gives the
 * rope the three handles in start, mid, end order. Each frame the middle handle eases toward the
 * ends' midpoint shifted along Physics2D.gravity, and SmoothDamp gives it a lagging swing.
 */
using UnityEngine;

[RequireComponent(typeof(AnimatedRope))]
public class FakeDynamicRope : MonoBehaviour {
	public float gravity = 1f;
	public float speed = 1f;

	public AnimatedRopeHandle startPoint;
	protected AnimatedRopeHandle midPoint;
	public AnimatedRopeHandle endPoint;
	
	private Vector2 velocity;

	protected AnimatedRope animatedRope;

	private Vector2 GetMidPointPosition () {
		Vector2 p1 = startPoint.transform.position;
		Vector2 p2 = endPoint.transform.position;
		
		// With gravity (0, -9.81) and a gravity field of 1, the target sits 0.0981 below the
		// midpoint.
		return Vector2.Lerp(p1, p2, 0.5f) + Physics2D.gravity * gravity * 0.01f;
	}

	void Awake () {
		animatedRope = GetComponent<AnimatedRope>();

		GameObject midPointObject = new GameObject("MidPointHandle");
        midPointObject.transform.SetParent(transform);
		midPoint = midPointObject.AddComponent<AnimatedRopeHandle>();

		// startPoint and endPoint must be assigned before Awake, because they go straight into the
		// handle array.
		animatedRope._handles = new AnimatedRopeHandle[] { startPoint, midPoint, endPoint };
	}

	void OnEnable () {
		// Resetting velocity and snapping into place keeps a re-enabled rope from swinging in from
		// a stale position.
		velocity = Vector2.zero;
		midPoint.transform.position = GetMidPointPosition();
	}

	void Update () {
		Vector2 startPosition = midPoint.transform.position;
		Vector2 targetPosition = GetMidPointPosition();

		Vector3 newPosition = Vector2.SmoothDamp(startPosition, targetPosition, ref velocity, speed);
		// SmoothDamp works in 2D, so depth is set separately to the average of the two ends.
		newPosition.z = Mathf.Lerp(startPoint.transform.position.z, endPoint.transform.position.z, 0.5f);
		midPoint.transform.position = newPosition;
	}
}
