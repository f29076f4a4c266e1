/*
 * Builds a 2D ribbon mesh along a smooth curve through the handles' positions, with optional loop
 * closing, head and tail cap quads and a fitted PolygonCollider2D. LateUpdate calls CreateLine,
 * which reads handle positions into local space each frame but rebuilds only when the rope or a
 * handle is dirty. CreateLine fills per-sample position, width and color arrays that GenerateMesh
 * then turns into the mesh, cap submeshes and collider outline.
 */
using System.Collections.Generic;
using UnityEngine;
using SVGImporter.Rendering;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class AnimatedRope : MonoBehaviour
{
	[RangeAttribute(1, 20)]
	public int tessellation = 1;
	[RangeAttribute(1, 30)]
	public int lineSmoothness = 1;
	/// <summary>
	/// Cap sizes scale the end sample's stroke width sideways, and cap lengths push the cap tip
	/// along the end tangent.
	/// </summary>
	public float headSize = 1.0f;
	public float headLength = 1.0f;
	public float tailSize = 1.0f;
	public float tailLength = 1.0f;

	[Header("Stroke")]
	public AnimationCurve strokeWidth = AnimationCurve.Linear(0f, 1f, 1f, 1f);
	public float strokeScale = 1.0f;
	public Color color = Color.white;

	[Header("Fill")]
	public Gradient gradient;
	public Vector2 uvScale = Vector2.one;
	public Vector2 uvOffset = Vector2.zero;
	/// <summary>
	/// Multiplies the V scale by the handle polyline length so the texture repeats with length
	/// rather than stretching.
	/// </summary>
	public bool uvScaleByLength = false;

	[RangeAttribute(0.01f,1f)]
	public float colliderPrecision = 0.1f;
	public float colliderSize = 1.0f;
	[Header("Colliders")]
	public bool colliders;

	private MeshFilter meshFilter;
	private MeshRenderer meshRenderer;
	private PolygonCollider2D polygonCollider;

	private Vector2[] _fullPositions;
	public Vector2[] fullPositions { get { return _fullPositions; } }

	private float[] _strokeWidths;
	public float[] strokeWidths { get { return _strokeWidths; } }

	private Color32[] _controlColors;
	public Color32[] colors { get { return _controlColors; } }

	/// <summary>
	/// Holds unit tangent directions per sample, not sideways normals; rotatedMatrix turns them
	/// sideways where needed.
	/// </summary>
	private Vector2[] _normals;
	public Vector2[] normals { get { return _normals; } }

	public bool closeLine;

	protected float _ropeLength;
	public float ropeLength { get { return _ropeLength; } }

	protected Mesh mesh;
	protected Vector2 lineUVOffset;
	protected Vector2 lineUVScale;

	/// <summary>
	/// Built lazily as a -90 degree rotation, turning a tangent into the perpendicular the ribbon
	/// is widened along.
	/// </summary>
	protected SVGMatrix rotatedMatrix;

	protected Vector2[] controlPositions;
	protected Vector2[] controlVectors;

	/// <summary>
	/// Set by Init, SetDirty or any dirty handle and cleared after every LateUpdate, so a dirty
	/// flag lasts only one LateUpdate.
	/// </summary>
	protected bool _isDirty;

	[Header("Decorations")]
	public bool head;
	public bool tail;
	/// <summary>
	/// Invoked in GenerateMesh once samples, widths, colors and tangents are ready, before any
	/// vertex is written.
	/// </summary>
	public System.Action onPreRender;

	/// <summary>
	/// Fewer than two entries removes the mesh; a null entry skips the frame and keeps the last
	/// mesh.
	/// </summary>
	public AnimatedRopeHandle[] _handles;
	public bool findHandlesInChildren;

	private Vector3[] _vertices;
	private int[] _triangles;
	private Color32[] _colors;
	private Vector2[] _uvs;

	private Vector2[] colliderPoints;

	private void Awake()
	{
		Init();
	}

	private void OnEnable()
	{
		Init();
	}

	private void OnValidate()
	{
		Init();
	}

	public void SetDirty()
	{
		_isDirty = true;
	}

	private void Init()
	{
		if (mesh == null)
		{
			mesh = new Mesh();
		}

		if (meshFilter == null)
		{
			meshFilter = GetComponent<MeshFilter>();
		}

		if (meshRenderer == null)
		{	
			meshRenderer = GetComponent<MeshRenderer>();
		}

		// A collider is found or added only if colliders is on when Init runs.
		if (colliders && polygonCollider == null)
		{
			polygonCollider = GetComponent<PolygonCollider2D>();

			if (polygonCollider == null)
			{
				polygonCollider = gameObject.AddComponent<PolygonCollider2D>();
			}
		}

		_isDirty = true;
	}

	private void LateUpdate()
	{
		CreateLine(false);
		_isDirty = false;	
	}

	private void CreateLine(bool force = false)
	{
		// Halved because each vertex row spans from -width to +width around the curve.
		float _scale = strokeScale * 0.5f;

		if (rotatedMatrix == null)
		{
			rotatedMatrix = new SVGMatrix();
			rotatedMatrix = rotatedMatrix.Rotate(-90f);
		}

		if (_handles == null || _handles.Length <= 1)
		{
			meshFilter.sharedMesh = null;
			return;
		}

		_ropeLength = 0;

		Matrix4x4 worldToLocal = transform.worldToLocalMatrix;

		if (controlPositions == null || controlPositions.Length != _handles.Length)
		{
			controlPositions = new Vector2[_handles.Length];
		};

		for (int i = 0; i < _handles.Length; i++)
		{
			if(_handles[i] == null)
			{
				// Returning before the dirty check leaves the previously built mesh on the filter.
				return;
			}

			controlPositions[i] = worldToLocal.MultiplyPoint3x4(_handles[i].transform.position);

			if (i != 0)
			{
				_ropeLength += Vector2.Distance(controlPositions[i], controlPositions[i - 1]);
			}

			if (_handles[i].isDirty)
			{
				_isDirty = true;
			}
		}

		// Positions and _ropeLength are refreshed every frame even when this returns without
		// rebuilding.
		if (!_isDirty && !force)
		{
			return;
		}

		if (_ropeLength > 0f)
		{
			// Example: lineSmoothness 10 and a 5-unit rope give 0.5 × 10 = 5 steps; ropes of 10
			// units or more use lineSmoothness itself, clamped to 1..30.
			int _steps = Mathf.Clamp(Mathf.RoundToInt((float)lineSmoothness * Mathf.InverseLerp(0, 10, _ropeLength)), 1, 30);

			controlVectors = SVGBezier.PathControlPointGenerator(controlPositions);

			int _finalVectorCount = controlVectors.Length - 3;
			float _finalVectorCountFloat = _finalVectorCount - 3f;
			float _finalVectorCountFloat2 = _finalVectorCountFloat - 1f;

			int _controllPositionCount = controlPositions.Length;

			// Example: 4 handles at 5 steps give 20 samples; at least two handles and one step
			// keep the count minus one above zero for the division below.
			int _fullPositionsCount = _controllPositionCount * _steps;
			int _fullPositionsCountMinusOne = _fullPositionsCount - 1;

			if (_fullPositions == null || _fullPositions.Length != _fullPositionsCount)
			{
				_fullPositions = new Vector2[_fullPositionsCount];
			}

			if (_strokeWidths == null || _strokeWidths.Length != _fullPositionsCount)
			{
				_strokeWidths = new float[_fullPositionsCount];
			}

			if (_controlColors == null || _controlColors.Length != _fullPositionsCount)
			{
				_controlColors = new Color32[_fullPositionsCount];
			}

			Color32 _interpolatedColor;
			float _interpolatedWidth;

			float _fullT = 0f;
			float _t = 0f;
			int _currentPoint = 0;
			int _nextPoint = 0;
			int _lastControlIndex = _handles.Length - 1;
			float _ft;

			float _finalVectorCountTemp = controlVectors.Length - 3;
			float _finalVectorCountTemp2 = _finalVectorCountTemp - 1f;

			for (int i = 0; i < _fullPositionsCount; i++)
			{
				// _fullT maps the 0..1 sample position onto handle indices, so colors and widths
				// blend between the two handles around it by _t.
				_ft = (float)i / (float)_fullPositionsCountMinusOne;
				_fullT = _ft * _lastControlIndex;
				_currentPoint = Mathf.FloorToInt(_fullT);
				_nextPoint = Mathf.CeilToInt(_fullT);
				_t = Mathf.InverseLerp(_currentPoint, _nextPoint, _fullT);

				// Capping at the last segment lets _ft = 1 land on its end: with 3 segments,
				// floor(3) becomes 2 and v = 1.
				int _currentVector = (int)Mathf.Min(Mathf.FloorToInt(_ft * _finalVectorCountTemp), _finalVectorCountTemp2);

				float v = (_ft * _finalVectorCountTemp) - _currentVector;
				float v2 = v * v;
				float v3 = v2 * v;

				Vector2 c2 = controlVectors[_currentVector + 1];
				Vector2 c3 = controlVectors[_currentVector + 2];
				Vector2 c4 = controlVectors[_currentVector + 3];

				// Catmull-Rom form: v = 0 yields c2 and v = 1 yields c3, so each segment runs
				// between the middle two of its four points.
				_fullPositions[i] = 0.5f * (
					(-controlVectors[_currentVector] + (3f * c2) - (3f * c3) + c4) * v3 +
					(2f * controlVectors[_currentVector] - (5f * c2) + (4f * c3) - c4) * v2 +
					(-controlVectors[_currentVector] + c3) * v +
					(2f * c2)
					);

				_interpolatedColor = (Color32)Color.Lerp(_handles[_currentPoint].color, _handles[_nextPoint].color, _t);

				_interpolatedWidth = Mathf.Lerp(_handles[_currentPoint].strokeScale, _handles[_nextPoint].strokeScale, _t);

				// The blended handle color is tinted by color and, when a gradient is set, by its
				// value at _ft.
				if (gradient == null)
				{
					_controlColors[i] = (Color32)((Color)(_interpolatedColor) * color);
				}
				else
				{
					_controlColors[i] = (Color32)((Color)(_interpolatedColor) * gradient.Evaluate(_ft) * color);
				}

				_strokeWidths[i] = _interpolatedWidth * strokeWidth.Evaluate(_ft) * _scale ;
			}

			lineUVOffset = uvOffset;

			if (uvScaleByLength)
			{
				lineUVScale = new Vector2(uvScale.x, uvScale.y * _ropeLength);
			}
			else
			{
				lineUVScale = uvScale;
			}

			GenerateMesh();

			meshFilter.sharedMesh = mesh;
		}
		else
		{
			meshFilter.sharedMesh = null;
		}
	}

	/// <summary>
	/// Turns CreateLine's sample arrays into a strip with one row of width vertices per sample,
	/// optional caps, UVs and colors, then sets the mesh, submeshes and collider path.
	/// </summary>
	private void GenerateMesh()
	{
		if (_fullPositions == null)
		{
			Debug.LogWarning("Line / Array is Null!");
			return;
		}

		if (_fullPositions.Length < 2)
		{
			Debug.LogWarning("Line / We need at least 2 positions!");
			return;
		}

		if (tessellation < 1)
		{
			tessellation = 1;
		}
		
		// Example: tessellation 1 and 20 samples give width 2, 40 strip vertices and 19 × 1 × 6 =
		// 114 strip indices.
		int width = tessellation * 2;
		int nPositions = _fullPositions.Length;
		int nVerticesCount = nPositions * width;
		int nIndicesCount = (nPositions - 1) * (width - 1) * 6;
		int headVerticesCount = 0;
		int headIndicesCount = 0;

		// Caps apply only to open lines and sit after the strip: four vertices and six indices
		// each.
		if (!closeLine) 
		{
			if (head)
			{
				headVerticesCount += 4;
				headIndicesCount += 6;
			}

			if (tail)
			{
				headVerticesCount += 4;
				headIndicesCount += 6;
			}
		}

		nVerticesCount += headVerticesCount;
		nIndicesCount += headIndicesCount;

		int extraVertices = nVerticesCount - headVerticesCount;
		int extraTriangles = nIndicesCount - headIndicesCount;

		if (_vertices == null || _vertices.Length != nVerticesCount)
		{
			_vertices = new Vector3[nVerticesCount];
		}

		if (_triangles == null || _triangles.Length != nIndicesCount)
		{
			_triangles = new int[nIndicesCount];
		}

		if (_colors == null || _colors.Length != nVerticesCount)
		{
			_colors = new Color32[nVerticesCount];
		}

		if (_normals == null || _normals.Length != nPositions)
		{
			_normals = new Vector2[nPositions];
		}

		if (_uvs == null || _uvs.Length != nVerticesCount)
		{
			_uvs = new Vector2[nVerticesCount];
		}

		float[] segmentLenghts = new float[nPositions];
		int iter = 0;
		int triangleIter = 0;
		int iterUV = 0;
		Vector3 curvPos = _fullPositions[0];
		Vector3 currPosition = _fullPositions[0];
		float t = 0f;
		float rest = 0f;
		float rest2 = 1f;
		float totalLength = 0f;
		Color32 _curvColor = Color.white;

		// Each entry gets the unit direction from the previous sample and its step length; sample
		// 0 compares with itself, so its length is 0 and its direction is set below.
		for (int i = 0; i < nPositions; i++)
		{
			_normals[i].x = _fullPositions[i].x - curvPos.x;
			_normals[i].y = _fullPositions[i].y - curvPos.y;
			segmentLenghts[i] = Mathf.Sqrt(_normals[i].x * _normals[i].x + _normals[i].y * _normals[i].y);
			
			if (segmentLenghts[i] != 0)
			{
				_normals[i].x /= segmentLenghts[i];
				_normals[i].y /= segmentLenghts[i];
			}

			totalLength += segmentLenghts[i];
			curvPos = _fullPositions[i];
		}

		_normals[0] = (_fullPositions[1] - _fullPositions[0]).normalized;

		Vector3 normal;
		Vector3 normalRotated;
		Vector3 normalRotatedLast;
		Vector3 forward = _fullPositions[0];
		
		iter = 0;
		normalRotatedLast = rotatedMatrix.Transform(_normals[0]);

		int _normalsCount = _normals.Length;
		int _normalsCountNormalized = _normalsCount - 1;

		if (onPreRender != null)
		{
			onPreRender();
		}

		for (int i = 0; i < extraVertices; i += width)
		{			
			int index = i / width;
			Vector3 currentPos = _fullPositions[index];
			float currentStrokeWidth = _strokeWidths[index];
			Color32 currentColor = _controlColors[index];

			normal = _normals[index];

			normalRotated = rotatedMatrix.Transform(normal);
			normalRotated.Normalize();
			
			// The row is pushed along the average of this and the next sample's sideways vectors;
			// the last sample has no next, so it averages with the previous one still held in
			// normalRotatedLast.
			if (index < _normalsCountNormalized)
			{
				normalRotatedLast = rotatedMatrix.Transform(_normals[index + 1]);
			}

			// rest is the fraction of total sample length reached, so V runs from 0 at the start
			// to 1 at the end before scale and offset.
			rest += segmentLenghts[index] / totalLength;

			for (int j = 0; j < width; j++)
			{
				int n = i + j;
				float tt = (float)j / (width - 1f);
				// tt2 spans -stroke..+stroke across the row; width 4 gives offsets -1, -1/3, 1/3
				// and 1 times the stroke.
				float tt2 = (-1f + tt * 2f) * currentStrokeWidth;

				_vertices[n].x = currentPos.x + (normalRotated.x + 0.5f * (normalRotatedLast.x - normalRotated.x)) * tt2;
				_vertices[n].y = currentPos.y + (normalRotated.y + 0.5f * (normalRotatedLast.y - normalRotated.y)) * tt2;
				_colors[n] = currentColor;

				_uvs[n].x = tt * lineUVScale.x + lineUVOffset.x;
				_uvs[n].y = rest * lineUVScale.y + lineUVOffset.y;

				// From the second row and column on, each vertex closes a quad with its left
				// neighbour and the two vertices one row back.
				if (i != 0 && j != 0)
				{
					_triangles[triangleIter] = n - width - 1;
					_triangles[triangleIter + 1] = n - 1;
					_triangles[triangleIter + 2] = n;
					_triangles[triangleIter + 3] = n - width - 1;
					_triangles[triangleIter + 4] = n;
					_triangles[triangleIter + 5] = n - width;
					triangleIter += 6;
				}
			}

			normalRotatedLast = normalRotated;
		}

		// For a loop, the first and last rows both move to one cross-section at the midpoint of
		// the ends, using averaged width, tangent and colors, so the seam closes.
		if(closeLine)
		{
			float width1 = Mathf.Lerp(_strokeWidths[0], _strokeWidths[nPositions - 1], 0.5f);
			Vector3 nn = rotatedMatrix.Transform(Vector3.Lerp(_normals[0], _normals[nPositions - 1], 0.5f).normalized);
			Vector3 ac1 = Vector3.Lerp(_fullPositions[0], _fullPositions[nPositions - 1], 0.5f);
			Vector3 ac2 = ac1 - nn * width1;
			Vector3 ac3 = ac1 + nn * width1;
			float fWidthFloat = (float)(width - 1);

			for (int i = 0; i < width; i++)
			{
				float cf = i / fWidthFloat;
				int i2 = extraVertices - width + i;
				int _i = i;
				_vertices[i2] = _vertices[_i] = Vector3.Lerp(ac2, ac3, cf);
				_colors[i2] = _colors[_i] = Color32.Lerp(_colors[i2], _colors[_i], 0.5f);
			}
		}
		else
		{
			// An open line's last row is rebuilt perpendicular to the final tangent alone, so the
			// end edge runs straight across.
			float wic = _strokeWidths[nPositions - 1];
			Vector3 tn = rotatedMatrix.Transform(_normals[nPositions - 1]);
			Vector3 crPosition = _fullPositions[nPositions - 1];
			Vector3 si1 = crPosition - tn * wic;
			Vector3 si2 = crPosition + tn * wic;
			float fWidthFloat = (float)(width - 1);

			for (int i = 0; i < width; i++)
			{
				float cf = i / fWidthFloat;
				int i2 = extraVertices - width + i;
				_vertices[i2] = Vector3.Lerp(si1, si2, cf);
				_colors[i2] = _colors[i2];
			}

			if (tail)
			{
				//End of the line
				int nVert = nVerticesCount;
				int nInd = nIndicesCount;

				// With both caps, the tail takes the four vertices before the head's, while its
				// indices keep the last six slots and lowering nIndicesCount puts the head's
				// indices just before them; the submesh split below relies on that order.
				if (head)
				{
					nVert -= 4;
					nIndicesCount -= 6;
				}

				Vector3 lastPos = _fullPositions[nPositions - 1];
				Vector3 endPoint = _normals[nPositions - 1];
				Vector3 endPointRotated = rotatedMatrix.Transform(endPoint);

				_vertices[nVert - 4] = _vertices[extraVertices - width];
				_vertices[nVert - 3] = _vertices[extraVertices - 1];
				// The tip points lie tailLength past the last sample along the tangent, spread by
				// tailSize times the end width to each side.
				_vertices[nVert - 2] = lastPos + endPoint * tailLength + endPointRotated * tailSize * _strokeWidths[nPositions - 1];
				_vertices[nVert - 1] = lastPos + endPoint * tailLength - endPointRotated * tailSize * _strokeWidths[nPositions - 1];

				_uvs[nVert - 4] = new Vector2(0f, 0f);
				_uvs[nVert - 3] = new Vector2(1f, 0f);
				_uvs[nVert - 2] = new Vector2(1f, 1f);
				_uvs[nVert - 1] = new Vector2(0f, 1f);

				_colors[nVert - 2] = _colors[nVert - 4] = _colors[extraVertices - width];
				_colors[nVert - 1] = _colors[nVert - 3] = _colors[extraVertices - 1];

				// Reverse of the head's order because this quad extends forward instead of
				// backward, which mirrors it and would otherwise flip its winding.
				_triangles[nInd - 6] = nVert - 4;
				_triangles[nInd - 5] = nVert - 2;
				_triangles[nInd - 4] = nVert - 3;
				_triangles[nInd - 3] = nVert - 4;
				_triangles[nInd - 2] = nVert - 1;
				_triangles[nInd - 1] = nVert - 2;
			}

			if (head)
			{
				//Start of the line
				Vector3 startPos = _fullPositions[0];
				Vector3 endPoint = _normals[0];
				Vector3 endPointRotated = rotatedMatrix.Transform(endPoint);

				_vertices[nVerticesCount - 4] = _vertices[0];
				_vertices[nVerticesCount - 3] = _vertices[width - 1];
				_vertices[nVerticesCount - 2] = startPos + endPoint * -headLength + endPointRotated * headSize * _strokeWidths[0];
				_vertices[nVerticesCount - 1] = startPos + endPoint * -headLength - endPointRotated * headSize * _strokeWidths[0];

				_uvs[nVerticesCount - 4] = new Vector2(0f, 0f);
				_uvs[nVerticesCount - 3] = new Vector2(1f, 0f);
				_uvs[nVerticesCount - 2] = new Vector2(1f, 1f);
				_uvs[nVerticesCount - 1] = new Vector2(0f, 1f);

				_colors[nVerticesCount - 2] = _colors[nVerticesCount - 4] = _colors[width - 1];
				_colors[nVerticesCount - 1] = _colors[nVerticesCount - 3] = _colors[0];

				_triangles[nIndicesCount - 6] = nVerticesCount - 4;
				_triangles[nIndicesCount - 5] = nVerticesCount - 3;
				_triangles[nIndicesCount - 4] = nVerticesCount - 2;
				_triangles[nIndicesCount - 3] = nVerticesCount - 4;
				_triangles[nIndicesCount - 2] = nVerticesCount - 2;
				_triangles[nIndicesCount - 1] = nVerticesCount - 1;
			}
		}

		if (colliders)
		{
			// With kept indices a, b, c the points run a+, b+, c+, c-, b-, a-, out along one side
			// and back along the other, making one closed path.
			List<int> indices = SVGBezier.RamerDouglasPeuckerIndex(_fullPositions, colliderPrecision);
			int indicesCount = indices.Count;
			int indicesDoubleCount = indices.Count *2;

			if (colliderPoints == null || colliderPoints.Length != indicesDoubleCount)
			{
				colliderPoints = new Vector2[indicesDoubleCount];
			}

			int j = 0;

			for (int i = 0; i < indicesDoubleCount; i += 2)
			{
				Vector2 _tNormal = rotatedMatrix.Transform(normals[indices[j]]);
				colliderPoints[j] = _fullPositions[indices[j]] + _tNormal * _strokeWidths[indices[j]] * colliderSize;
				colliderPoints[indicesDoubleCount - j - 1] = _fullPositions[indices[j]] - _tNormal * _strokeWidths[indices[j]] * colliderSize;
				j++;
			}

			polygonCollider.SetPath(0, colliderPoints);
		}

		if (mesh == null)
		{
			mesh = new Mesh();
		}

		// Clearing first drops the old triangles, so a smaller vertex array never faces indices
		// past its end.
		mesh.Clear();
		mesh.vertices = _vertices;
		mesh.triangles = _triangles;
		mesh.uv = _uvs;
		mesh.colors32 = _colors;

		int capCount = 0;
		if (head && !closeLine)
		{
			capCount++;
		}
		if (tail && !closeLine)
		{
			capCount++;
		}

		// Submesh 0 is the strip; each cap gets its own six-index submesh, head at 1 and tail at 2
		// when both exist, else the single cap at 1.
		if (capCount > 0)
		{
			mesh.subMeshCount = capCount + 1;

			int mainTriangleIter = 0;
			int[] mainTriangles = new int[extraTriangles];
			for (int i = 0; i < extraTriangles; i++)
			{
				mainTriangles[mainTriangleIter] = _triangles[i];
				mainTriangleIter++;
			}
			mesh.SetTriangles(mainTriangles, 0);

			if (head && tail)
			{
				int triangleIter2 = 0;
				int[] subTriangle = new int[6];
				for (int i = extraTriangles; i < extraTriangles + 6; i++)
				{
					subTriangle[triangleIter2] = _triangles[i];
					triangleIter2 ++;
				}

				triangleIter2 = 0;
				int[] subTriangle2 = new int[6];
				for (int i = extraTriangles + 6; i < extraTriangles + 12; i++)
				{
					subTriangle2[triangleIter2] = _triangles[i];
					triangleIter2 ++;
				}

				mesh.SetTriangles(subTriangle, 1);
				mesh.SetTriangles(subTriangle2, 2);
			}
			else if (head)
			{
				int triangleIter2 = 0;
				int[] subTriangle = new int[6];
				for (int i = extraTriangles; i < extraTriangles + 6; i++)
				{
					subTriangle[triangleIter2] = _triangles[i];
					triangleIter2++;
				}
				mesh.SetTriangles(subTriangle, 1);
			}
			else if (tail)
			{
				int triangleIter2 = 0;
				int[] subTriangle2 = new int[6];
				for (int i = extraTriangles; i < extraTriangles + 6; i++)
				{
					subTriangle2[triangleIter2] = _triangles[i];
					triangleIter2++;
				}
				mesh.SetTriangles(subTriangle2, 1);
			}
		}
	}
}
