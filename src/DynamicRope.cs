/*
 * Builds a 2D physics rope between two handles: a chain of child Rigidbody2D points linked by
 * distance or spring joints, drawn each frame as a smoothed line mesh. Awake creates the points,
 * then applies the shared body settings, then sets the optional edge colliders; the later steps
 * read the arrays the first one fills. FixedUpdate refreshes the colliders and, with rigidbody
 * targets, pulls the two end points to those bodies. LateUpdate rebuilds the mesh from the
 * simulated positions and, without rigidbody targets, pulls the end points to the handles'
 * transforms or points.
 */
using UnityEngine;


[System.Serializable]
public class DynamicRopeHandle
{
	public Vector2 point;
	public bool worldspace = false;
	public Transform transform = null;

	public Rigidbody2D rigidbody;
	/// <summary>
	/// Applied only to the end point's body; interior points are created dynamic.
	/// </summary>
	public bool kinematic = false;
}

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class DynamicRope : MonoBehaviour
{
	public enum RopeType {
		Fixed,
		Spring
	}

	public RopeType type = RopeType.Fixed;
	public DynamicRopeHandle startHandle;
	public DynamicRopeHandle endHandle;
	/// <summary>
	/// Rest length of each joint. Points start spaced by the handle distance divided by five, so
	/// joints pull them toward this length from the first step.
	/// </summary>
	public float ropeDistance = 1f;
	public float mass = 1f;
	public float drag = 0f;
	public float angularDrag = 0.05f;
	public float gravityScale = 1f;
	public float dampingRatio = 0f;
	public float frequency;

	MeshFilter meshFilter;
	MeshRenderer meshRenderer;
	Mesh mesh;

	[Range(1, 30)]
	public int lineSmoothness = 1;
	public Color color = Color.white;
	public float strokeWidth = 0.1f;

	/// <summary>
	/// Fixed at six: two end bodies and four interior ones, with five joints and, if enabled, five
	/// colliders.
	/// </summary>
	int _physicsPointsCount = 6;
	int _graphicalPointsCount = 6;
	public bool useColliders = false;
	public bool useRigidBodyTargets = false;
	Rigidbody2D[] _physicalPoints;
	EdgeCollider2D[] _colliders;
	Vector2[] _graphicalPoints;

	void Awake () {
		if (meshFilter == null) {
			meshFilter = GetComponent<MeshFilter> ();
		}
		if (meshRenderer == null) {
			meshRenderer = GetComponent<MeshRenderer> ();	
		}
		InitPoints ();
		UpdatePoints ();
		UpdateColliders ();
	}

	/// <summary>
	/// With useRigidBodyTargets set, both handles need a rigidbody, since their positions are read
	/// here without a null check.
	/// </summary>
	void InitPoints() {
		Vector2 startPosition;
		if (useRigidBodyTargets) {
			startPosition = startHandle.rigidbody.position;
		} else if (startHandle.transform != null) {
			startPosition = startHandle.transform.position;
		} else {
			if (startHandle.worldspace) {
				startPosition = startHandle.point;
			} else {
				startPosition = (Vector2)transform.localToWorldMatrix.MultiplyPoint(startHandle.point);
			}
		}

		Vector2 endPosition;
		if (useRigidBodyTargets) {
			endPosition = endHandle.rigidbody.position;
		} else if (endHandle.transform != null) {
			endPosition = endHandle.transform.position;
		} else {
			if (endHandle.worldspace) {
				endPosition = endHandle.point;
			} else {
				endPosition = (Vector2)transform.localToWorldMatrix.MultiplyPoint (endHandle.point);
			}
		}

		_physicalPoints = new Rigidbody2D[_physicsPointsCount];
		_graphicalPoints = new Vector2[_physicsPointsCount];
		if (useColliders) {
			_colliders = new EdgeCollider2D[_physicsPointsCount - 1];
		}
		int lastIndex = _physicsPointsCount - 1;

		// create first point
		GameObject ropeHandleStart = new GameObject ("Dynamic Rope Handle Start");
		ropeHandleStart.transform.SetParent (transform);
		ropeHandleStart.layer = gameObject.layer;
		_physicalPoints [0] = ropeHandleStart.AddComponent<Rigidbody2D> ();
		_physicalPoints [0].isKinematic = startHandle.kinematic;
		// Body and transform are set together so the body starts at the handle before the first
		// physics step.
		_physicalPoints [0].position = ropeHandleStart.transform.position = startPosition;

		// create remaining points
		for (int i = 1; i < lastIndex; i++) {
			// Interior points lie evenly on the straight line between the ends; point 2 sits at
			// 2/5 of the way.
			float newPos = (float)i / lastIndex;
			GameObject ropeHandle = new GameObject ("Dynamic Rope Point " + i);
			ropeHandle.layer = gameObject.layer;
			ropeHandle.transform.SetParent (transform);
			ropeHandle.transform.position = Vector2.Lerp (startPosition, endPosition, newPos);
			_physicalPoints [i] = ropeHandle.AddComponent<Rigidbody2D> ();
			_physicalPoints [i].position = ropeHandle.transform.position;
			// Each joint sits on the later point and connects back to the previous one, chaining
			// start to end.
			AddJoint (_physicalPoints [i], _physicalPoints [i - 1]);
			if (useColliders) {
				// Collider i-1 lives on point i and spans back to point i-1; UpdateColliders sets
				// its edge.
				_colliders [i - 1] = ropeHandle.AddComponent<EdgeCollider2D> ();
			}
		}

		// create last point
		GameObject ropeHandleEnd = new GameObject ("Dynamic Rope Handle End");
		ropeHandleEnd.transform.SetParent (transform);
		ropeHandleEnd.layer = gameObject.layer;
		_physicalPoints [lastIndex] = ropeHandleEnd.AddComponent<Rigidbody2D> ();
		_physicalPoints [lastIndex].isKinematic = endHandle.kinematic;
		_physicalPoints [lastIndex].position = ropeHandleEnd.transform.position = endPosition;
		AddJoint (_physicalPoints [lastIndex], _physicalPoints [lastIndex - 1]);
		if (useColliders) {
			_colliders [lastIndex - 1] = ropeHandleEnd.AddComponent<EdgeCollider2D> ();
		}
	}

	/// <summary>
	/// Copies the shared body settings onto every point, ends included. Awake calls it once, so
	/// later changes to these fields do not reach the bodies.
	/// </summary>
	void UpdatePoints() {
		for (int i = 0; i < _physicalPoints.Length; i++) {
			_physicalPoints [i].mass = mass;
			_physicalPoints [i].drag = drag;
			_physicalPoints [i].angularDrag = angularDrag;
			_physicalPoints [i].gravityScale = gravityScale;
		}
	}

	void AddJoint (Rigidbody2D rigidbody, Rigidbody2D lastRigidbody) {
		switch (type) {
		case RopeType.Fixed:
			AddDistanceJoint (rigidbody, lastRigidbody);
			break;
		case RopeType.Spring:
			AddSpringJoint (rigidbody, lastRigidbody);
			break;
		default:
			break;
		}
	}

	void AddDistanceJoint (Rigidbody2D rigidbody, Rigidbody2D lastRigidbody) {
		var joint = rigidbody.gameObject.AddComponent<DistanceJoint2D> ();
		joint.connectedBody = lastRigidbody;
		joint.distance = ropeDistance;
	}

	void AddSpringJoint (Rigidbody2D rigidbody, Rigidbody2D lastRigidbody) {
		var joint = rigidbody.gameObject.AddComponent<SpringJoint2D> ();
		joint.frequency = frequency;
		joint.dampingRatio = dampingRatio;
		joint.connectedBody = lastRigidbody;
		joint.distance = ropeDistance;
	}


	void GenerateMesh() {
		float totalLength = 0;

		// Body positions are world space; the mesh is drawn under this transform, so they are
		// converted to local space first.
		Matrix4x4 matrix = transform.worldToLocalMatrix;
		for (int i = 0; i < _graphicalPoints.Length; i++) {
			_graphicalPoints [i] = matrix.MultiplyPoint (_physicalPoints [i].position);
			if (i != 0) {
				totalLength += Vector2.Distance (_graphicalPoints [i], _graphicalPoints [i - 1]);
			}
		}

		if (totalLength > 0) {
			// Samples per point grow with length up to 10 units. With lineSmoothness 10 and length
			// 5, InverseLerp gives 0.5, so 5 samples per point and 30 in all; any length of 10 or
			// more uses lineSmoothness itself.
			int resolutionPoints = Mathf.Clamp (Mathf.RoundToInt (lineSmoothness * Mathf.InverseLerp (0f, 10f, totalLength)), 1, 30);
			Vector2[] controlPoints = SVGImporter.Rendering.SVGBezier.PathControlPointGenerator (_graphicalPoints);
			int pointCount = _physicalPoints.Length;
			int sampleCount = pointCount * resolutionPoints;
			int lastSample = sampleCount - 1;
			Vector2[] finalPoints = new Vector2[sampleCount];
			for (int i = 0; i < sampleCount; i++) {
				// lastSample is the divisor so the last sample lands exactly on t = 1. If sampleCount
				// were 1, lastSample would be 0 and t would not be a number; with six points and at
				// least one sample each, sampleCount is at least 6.
				float t = (float)i / lastSample;
				finalPoints [i] = SVGImporter.Rendering.SVGBezier.Interpolate (controlPoints, t);
			}
			// The previous frame's mesh is destroyed before the new one is assigned, so only one
			// generated mesh is held.
			Destroy (mesh);
			meshFilter.sharedMesh = mesh = SVGImporter.Utils.SVGMeshUtils.VectorLine (finalPoints, color, color, 0f, strokeWidth, SVGImporter.Utils.ClosePathRule.NEVER);
		} else {
			// Zero total length means all points coincide, so the mesh is cleared.
			meshFilter.sharedMesh = null;
		}
	}

	void FixedUpdate () {
		UpdateColliders ();

		if (useRigidBodyTargets) {
			Vector2 startPosition = startHandle.rigidbody.position;
			_physicalPoints [0].MovePosition(startPosition);

			Vector2 endPosition = endHandle.rigidbody.position;
			_physicalPoints [_physicalPoints.Length - 1].MovePosition (endPosition);		
		}
	}

	void UpdateColliders() {
		if (useColliders) {
			Matrix4x4 matrix = transform.worldToLocalMatrix;
			int colliderCount = _colliders.Length;
			for (int i = 0; i < colliderCount; i++) {
				// The edge runs from the owning body's origin to the previous point converted into
				// that body's local space, so it tracks the segment as both bodies move.
				_colliders [i].points = new Vector2[2] {
					Vector2.zero,
					_physicalPoints [i + 1].GetPoint (_physicalPoints [i].position),
				};
			}
		}
	}

	void LateUpdate () {
		// The mesh is built before the ends are moved, so it shows positions from the last physics
		// step.
		GenerateMesh ();
		if (!useRigidBodyTargets) {
			Vector2 startPosition;
			if (startHandle.transform != null) {
				startPosition = startHandle.transform.position;
			} else {
				if (startHandle.worldspace) {
					startPosition = startHandle.point;
				} else {
					startPosition = (Vector2)transform.localToWorldMatrix.MultiplyPoint (startHandle.point);
				}
			}

			// MovePosition takes effect on the next physics step, so the end points follow the
			// handles one step behind.
			_physicalPoints [0].MovePosition (startPosition);

			Vector2 endPosition;
			if (endHandle.transform != null) {
				endPosition = endHandle.transform.position;
			} else {
				if (endHandle.worldspace) {
					endPosition = endHandle.point;
				} else {
					endPosition = (Vector2)transform.localToWorldMatrix.MultiplyPoint (endHandle.point);
				}
			}
			_physicalPoints [_physicalPoints.Length - 1].MovePosition (endPosition);
		}
	}
}
