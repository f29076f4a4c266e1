/*
 * Keeps a position inside the polygon of the attached PolygonCollider2D and draws that polygon's
 * outline as a strip mesh. Awake caches the components, builds the outline mesh once from the
 * collider's points, and creates a tween. ShowBounds and HideBounds run that tween forward or
 * backward, and each tween update toggles the renderer and slides the material's mask offset.
 * MovePoint and Advance return a target unchanged when the collider contains it, and otherwise
 * return the nearest point on the polygon's outline, in world space.
 */
using UnityEngine;
using System.Collections.Generic;
using SVGImporter.Utils;
using SVGImporter.Rendering;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(PolygonCollider2D))]
[SelectionBase]
public class AreaMovementBounds : AbstractMovementBounds {

	[SerializeField]
	[HideInInspector]
	protected PolygonCollider2D polygonCollider2D;
	[SerializeField]
	[HideInInspector]
	protected MeshFilter mf;

	[Range(0, float.MaxValue)]
	public float colliderSkin = 0.2f;

	/// <summary>
	/// Points generated per polygon corner: 1 keeps the sharp corner, 2 cuts it with a straight
	/// chamfer, and higher values round it with a curve.
	/// </summary>
	[Range(1, 30)]
	public int lineCornerSegments = 1;
	[Range(0, float.MaxValue)]
	public float lineCornerRadius = 0.1f;
	/// <summary>
	/// Full width of the outline strip; each side is offset by half of it.
	/// </summary>
	[Range(0, float.MaxValue)]
	public float lineSize = 0.2f;

	public Vector2 uvSpeed = new Vector2(0f, 2f);
	public Color lineColor = Color.white;

	/// <summary>
	/// Multiplies the mesh UVs; the V component is further scaled by the outline's total length.
	/// </summary>
	protected Vector2 uvScale = Vector2.one;
	
	protected Vector2 uvOffset = Vector2.zero;
	
	[SerializeField]
	[HideInInspector]
	protected MeshRenderer mr;
	private bool gizmoSelected = false;

	protected TinyTween tween;

	protected Mesh mesh;
	protected SVGMatrix rotatedMatrix;

	protected Vector2 lineUVOffset;
	protected Vector2 lineUVScale;
	
	public float ropeLength {
		get {
			return _ropeLength;
		}
	}


	protected float _ropeLength;

	private Vector3[] _vertices;    // Vertices of the flat shape
	private int[] _triangles;       // Triangles connecting vertices
	private Color32[] _colors;      // Vertex Colors
	private Vector2[] _uvs;         // UVs of the Mesh (U,V)
	private Vector2[] _uvs2;        // UVs of the Mesh (Distance falloff U,V)
	/// <summary>
	/// Per outline position, the unit direction from the previous position to this one.
	/// </summary>
	private Vector2[] _normals; 

	/// <summary>
	/// Fills in only the component references that were not already serialized.
	/// </summary>
	private void Init () {

		if (polygonCollider2D == null) {
			polygonCollider2D = GetComponent<PolygonCollider2D>();
		}

		if (mf == null) {
			mf = GetComponent<MeshFilter>();
		}

		if (mr == null) {
			mr = GetComponent<MeshRenderer>();
		}
	}

	private void Awake () {

		Init();
		// The mesh depends on the references from Init, so the order of these two calls matters.
		UpdateMesh();

		tween = new TinyTween(0.5f, null, TinyTween.WrapMode.ONCE, null, OnTweenUpdate);

		tween.target = this;
		tween.Stop();
		tween.target = this;
	}

	public override Vector2 StartPosition (Vector2 position) {
		return position;
	}

	void OnEnable() {
		// The mask offset starts at 1, which matches fully hidden, and the renderer stays off
		// until the tween moves; the tween is reset to hidden with them.
		tween.Stop();
		if (mr.material.HasProperty("_MaskTex")) {
			mr.material.SetTextureOffset("_MaskTex", new Vector2(0f, 1f));
		}
		mr.enabled = false;
	}

	void OnDestroy() {
		if (tween != null) {
			tween.Destroy();
			tween = null;
		}
		// The mesh was created in code, so it is destroyed here.
		if (mesh != null) {
			Destroy(mesh);
		}
	}

	void OnTweenUpdate(TinyTween tween) {
		// Progress of exactly zero means fully hidden, so the renderer is switched off instead of
		// drawing an empty mask.
		if (tween.easingProgress == 0f) {
			mr.enabled = false;
		} else {
			mr.enabled = true;
		}

		// Offset V runs from 1 down to 0 as progress rises; for example, a progress of 0.25 gives
		// an offset of 0.75.
		if (mr.material.HasProperty("_MaskTex")) {
			mr.material.SetTextureOffset("_MaskTex", new Vector2(0f, 1f - tween.easingProgress));
		}
	}

	public override void ShowBounds() {
		// Plays forward unless progress is already at its end, so repeated calls do not restart
		// the tween.
		if (tween.normalizedProgress != 1f) {
			tween.direction = true;
			tween.Play();
		}
	}

	public override void HideBounds() {
		if (tween.normalizedProgress != 0f) {
			tween.direction = false;
			tween.Play();
		}
	}

	public override bool OverlapPoint(Vector2 point) {
		return polygonCollider2D.OverlapPoint(point);
	}

	/// <summary>
	/// Containment is tested on the world-space point; the edge search runs in the collider's local
	/// space because its points are local.
	/// </summary>
	public override Vector2 MovePoint(Vector2 from, Vector2 to) {
		if (polygonCollider2D.OverlapPoint(to)) {
			return to;
		} else {

			Matrix4x4 localToWorldMatrix = transform.localToWorldMatrix;
			Matrix4x4 worldToLocalMatrix = transform.worldToLocalMatrix;
			Vector2[] points = polygonCollider2D.points;
			int pointCount = points.Length;
			// Starting from the last point makes the first edge the closing one. For a square
			// p0..p3 the edges tested are (p3,p0), (p0,p1), (p1,p2) and (p2,p3).
			Vector2 segmentEnd = points[pointCount - 1];
			Vector2 result = from;
			Vector2 localPoint = (Vector2)worldToLocalMatrix.MultiplyPoint((Vector3)to);
			float minDistance = float.MaxValue;
			for (int index = 0; index < pointCount; ++index) {
				Vector2 segmentStart = points[index];
				Vector2 nearestPoint;
				float distance = SVGMath.ClosestPointToLine(segmentStart, segmentEnd, localPoint, out nearestPoint);
				// Strict comparison keeps the first edge found when two are equally close.
				if (distance < minDistance) {
					minDistance = distance;
					result = nearestPoint;
				}
				segmentEnd = segmentStart;
			}
			return (Vector2)localToWorldMatrix.MultiplyPoint((Vector3)result);
		}
	}

	public override Vector2 Advance(Vector2 velocity, Vector2 lastPosition) {
		// The velocity is added once and not scaled by the time step, so callers pass a
		// displacement for this step.
		Vector2 to = lastPosition + velocity;
		return MovePoint(lastPosition, to);
	}

	private void UpdateMesh () {

		// Builds the closed outline: every collider point is expanded into corner points using its
		// two neighbours, which wrap around the ends.
		Vector2[] points = polygonCollider2D.points;
		int pointCount = points.Length;
		List<Vector2> outlinePoints = new List<Vector2>();
		for (int index = 0; index < pointCount; ++index) {
			// PositiveModulo wraps the neighbour index, so point 0 uses the last point as its
			// previous one and the last point uses point 0 as its next.
			int previousIndex = SVGMath.PositiveModulo(index - 1, pointCount);
			int nextIndex = SVGMath.PositiveModulo(index + 1, pointCount);
			outlinePoints.AddRange(CreateLineCorner(points[previousIndex], points[index], points[nextIndex], lineCornerSegments, lineCornerRadius));
		}

		int lineLength = outlinePoints.Count;
		Vector2[] fullPositions = new Vector2[lineLength + 1];
		for (int i = 0; i < lineLength; i++) {
			fullPositions[i].x = outlinePoints[i].x;
			fullPositions[i].y = outlinePoints[i].y;
		}
		// Repeating the first outline point closes the loop. A square with one segment per corner
		// gives 4 outline points and 5 positions.
		fullPositions[lineLength].x = outlinePoints[0].x;
		fullPositions[lineLength].y = outlinePoints[0].y;

		CreateLine(fullPositions);
	}

	/// <summary>
	/// Offsets the corner point backward along the incoming edge and forward along the outgoing
	/// edge by radius. For previous (0,0), current (1,0), next (1,1) and radius 0.1, the points are
	/// (0.9,0) and (1,0.1).
	/// </summary>
	public static Vector2[] CreateLineCorner(Vector2 previous, Vector2 current, Vector2 next, int segments, float radius) {
		if (segments <= 1) {
			return new Vector2[] { current };
		} else {
			Vector2 previousPolar = current - previous;
			float lenPrevious = previousPolar.magnitude;
			Vector2 normalPrevious = Vector2.zero;
			// A zero-length edge leaves its direction at zero, so the matching offset point equals
			// the corner itself.
			if (lenPrevious != 0f) {
				normalPrevious = new Vector2(previousPolar.x / lenPrevious, previousPolar.y / lenPrevious);
			}

			Vector2 nextPolar = next - current;
			float lenNext = nextPolar.magnitude;
			Vector2 normalNext = Vector2.zero;
			if (lenNext != 0f) {
				normalNext = new Vector2(nextPolar.x / lenNext, nextPolar.y / lenNext);
			}

			Vector2 target0 = current - normalPrevious * radius;
			Vector2 target2 = current + normalNext * radius;

			if (segments == 2) {
				return new Vector2[] { target0, target2 };
			} else {
				// More than two segments curve between the two offset points, with the corner as
				// control point.
				return SVGBezier.QuadraticBezierCurve(segments, target0, current, target2);
			}
		}
	}

	void CreateLine(Vector2[] _fullPositions) {
		if (rotatedMatrix == null) {
			rotatedMatrix = new SVGMatrix();
		}
		rotatedMatrix.Reset();
		// A -90 degree rotation turns a travel direction into the sideways direction used to
		// offset the strip's two edges.
		rotatedMatrix = rotatedMatrix.Rotate(-90f);

		if (_fullPositions == null) {
			Debug.LogWarning("Line / Array is Null!");
			return;
		}

		if (_fullPositions.Length < 2) {
			Debug.LogWarning("Line / We need at least 2 positions!");
			return;
		}

		// The strip has a fixed two vertices per position, one on each side of the line.
		int _cornerSegments = 1;
		int _cornerVertices = _cornerSegments * 2;
		int _fullLength = _fullPositions.Length;

		int vertexCount = _fullLength * _cornerVertices;
		// Each pair of neighbouring positions forms one quad of two triangles. With 5 positions
		// there are 10 vertices and 24 indices.
		int triangleIndexCount = ((_fullLength - 1) * (_cornerVertices - 1)) * 6;

		// Setup Vertices/Triangles Arrays
		if (_vertices == null || _vertices.Length != vertexCount) { _vertices = new Vector3[vertexCount]; }
		if (_triangles == null || _triangles.Length != triangleIndexCount) { _triangles = new int[triangleIndexCount]; }
		if (_colors == null || _colors.Length != vertexCount) { _colors = new Color32[vertexCount]; }

		if (_normals == null || _normals.Length != _fullLength) { _normals = new Vector2[_fullLength]; }

		if (_uvs == null || _uvs.Length != vertexCount) { _uvs = new Vector2[vertexCount]; }
		if (_uvs2 == null || _uvs2.Length != vertexCount) { _uvs2 = new Vector2[vertexCount]; }

		float[] pieceLengths = new float[_fullLength];

		int vIndex = 0;
		int tIndex = 0;

		int iV;
		Vector3 prev = _fullPositions[0];
		Vector3 prevNormal = _fullPositions[0];

		float totalSize = 0;
		float totalSize2 = 0;
		float uvStep = 1;

		// First pass: the length and unit direction of every piece, and the total outline length.
		// Position 0 has no earlier piece, so its length is 0.
		for (int i = 0; i < _fullLength; i++) {

			_normals[i].x = _fullPositions[i].x - prev.x;
			_normals[i].y = _fullPositions[i].y - prev.y;

			pieceLengths[i] = Mathf.Sqrt(_normals[i].x * _normals[i].x + _normals[i].y * _normals[i].y);

			if (pieceLengths[i] != 0) {
				_normals[i].x /= pieceLengths[i];
				_normals[i].y /= pieceLengths[i];
			}

			totalSize += pieceLengths[i];

			prev = _fullPositions[i];
		}

		lineUVOffset = uvOffset;
		// Scaling V by the total length makes V equal to distance along the outline times
		// uvScale.y.
		lineUVScale = new Vector2(uvScale.x, uvScale.y * totalSize);

		// Position 0 would otherwise have a zero direction, so it takes the direction of the first
		// piece.
		_normals[0] = (_fullPositions[1] - _fullPositions[0]).normalized;

		int cornerCount;

		Vector3 lastNextNormal = _fullPositions[0];

		iV = 0;
		Vector3 direction = rotatedMatrix.Transform(_normals[0]);

		int normalLength = _normals.Length;
		int normalLengthM = normalLength - 1;
		int vMax = vertexCount - 1;
		int fullLength = _fullPositions.Length;
		int fullLengthM = _fullPositions.Length - 1;
		float curSize = 0f;

		// Second pass: one iteration per position, writing its two side vertices.
		for (int i = 0; i < vertexCount; i += _cornerVertices) {
			cornerCount = i / _cornerVertices;

			float culvWeight = (float)cornerCount / (float)fullLengthM;
			
			Vector3 current = _fullPositions[cornerCount];

			Color col = Color.white;

			Vector3 currentNormal = _normals[cornerCount];
			Vector3 currentDirection = rotatedMatrix.Transform(currentNormal);
			currentDirection.Normalize();
			
			// Except at the last position, this is the sideways direction of the next piece, so a
			// corner vertex sits between its incoming and outgoing pieces.
			if (cornerCount < normalLengthM) {
				direction = rotatedMatrix.Transform(_normals[cornerCount + 1]);
			}

			curSize += pieceLengths[cornerCount];

			float curSizeLenW = curSize / totalSize;

			totalSize2 += pieceLengths[cornerCount] / totalSize;

			for (int j = 0; j < _cornerVertices; j++) {
				iV = i + j;

				float jweight = (float)j / (_cornerVertices - 1);
				
				// j = 0 offsets by -lineSize/2 and j = 1 by +lineSize/2.
				float lerpValue = Mathf.Lerp(-1, 1, jweight) * (lineSize * 0.5f);
				// Adding half the difference averages the incoming and outgoing sideways
				// directions, without normalizing the result.
				_vertices[iV].x = current.x + (currentDirection.x + 0.5f * (direction.x - currentDirection.x)) * lerpValue;
				_vertices[iV].y = current.y + (currentDirection.y + 0.5f * (direction.y - currentDirection.y)) * lerpValue;
				_colors[iV] = col;

				_uvs[iV].x = jweight * lineUVScale.x + lineUVOffset.x;
				// totalSize2 is the fraction of length covered so far, so V follows distance along
				// the outline.
				_uvs[iV].y = totalSize2 * lineUVScale.y + lineUVOffset.y;

				_uvs2[iV].x = _uvs[iV].x;
				// The second UV set stores the 0..1 fraction of the outline reached at this
				// position.
				_uvs2[iV].y = curSizeLenW;

				// From the second position on, each upper vertex closes a quad with the pair
				// before it; at i = 2 the triangles are (0,2,3) and (0,3,1).
				if (i != 0 && j != 0) {
					_triangles[tIndex] = (iV - _cornerVertices) - 1;
					_triangles[tIndex + 1] = iV - 1;
					_triangles[tIndex + 2] = (iV);
					_triangles[tIndex + 3] = (iV - _cornerVertices) - 1;
					_triangles[tIndex + 4] = (iV);
					_triangles[tIndex + 5] = (iV - _cornerVertices);
					tIndex += 6;
				}
			}
			direction = currentDirection;
		}

		// The first and last positions coincide, so both end pairs are rebuilt across the averaged
		// direction of the first and last pieces, closing the seam.
		Vector3 joinDirection = rotatedMatrix.Transform(Vector3.Lerp(_normals[0], _normals[_fullPositions.Length - 1], 0.5f).normalized);

		Vector3 centerPoint = Vector3.Lerp(_fullPositions[0], _fullPositions[_fullPositions.Length - 1], 0.5f);

		Vector3 buttPosStart = centerPoint - joinDirection * (lineSize * 0.5f);
		Vector3 buttPosEnd = centerPoint + joinDirection * (lineSize * 0.5f);

		float cornerVerticesM = _cornerVertices - 1;
		for (int i = 0; i < _cornerVertices; i++) {
			float iwVal = i / cornerVerticesM;
			int iEnd = vertexCount - _cornerVertices + i;
			int iStart = i;
			// Both ends get the same vertices, so the loop is joined without a gap.
			_vertices[iEnd] = _vertices[iStart] = Vector3.Lerp(buttPosStart, buttPosEnd, iwVal);
			_colors[iEnd] = _colors[iStart] = Color32.Lerp(_colors[iEnd], _colors[iStart], 0.5f);
		}

		if (mesh == null) {
			mesh = new Mesh();
		}
		// Clearing first keeps the old triangles from indexing past a new, shorter vertex array
		// during reassignment.
		mesh.Clear();
		mesh.vertices = _vertices;
		mesh.triangles = _triangles;
		mesh.uv = _uvs;
		mesh.uv2 = _uvs2;
		mesh.colors32 = _colors;

		mf.sharedMesh = mesh;
	}
}
