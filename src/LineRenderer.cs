/*
 * Builds and refreshes a flat ribbon mesh that runs through the world positions of a list of point
 * Transforms, each with its own width and color. Every Update, including in edit mode, UpdateMesh
 * calls Line. Line converts the points into local space, reuses cached arrays while the point
 * count is unchanged, places two vertices across the line at each point, joins each neighbouring
 * pair into a quad and shapes the ribbon's end. It then writes the arrays into one Mesh, which
 * UpdateMesh assigns to the MeshFilter and OnDestroy destroys.
 */
using UnityEngine;

[RequireComponent (typeof (MeshFilter))]
[RequireComponent (typeof (MeshRenderer))]
[ExecuteInEditMode]
public class LineRenderer: MonoBehaviour {

	/// <summary>
	/// Read every Update; null skips mesh building, and fewer than two entries only logs a warning.
	/// </summary>
	public LineRendererPoint[] points;

	protected MeshFilter mf;
	protected MeshRenderer mr;
	
	void Awake() {
		Init();
	}
	
	void Init() {
		if(mf == null) mf = GetComponent<MeshFilter>();
		if(mr == null) mr = GetComponent<MeshRenderer>();
	}
	
	void OnDestroy() {
		// The mesh is created by Line and owned by this component, so it is destroyed with it;
		// DestroyImmediate also works in edit mode.
		DestroyImmediate(mesh);
	}
	
	void Update() {
		UpdateMesh();
	}
	
	void UpdateMesh() {
		if( points == null ) return;
		Line(points);
        // If Line returned early, this assigns whatever mesh an earlier call left, or null before
        // the first successful one.
        mf.sharedMesh = mesh;

    }


    /// <summary>
    /// Work buffers reused across calls: per-vertex arrays hold two entries per point, per-point
    /// arrays one.
    /// </summary>
    Color32[] _colors;
    Vector2[] _uvs;
    Vector3[] _positions;
    Vector3[] _normals;
    float[] _magnitudes;

    Vector3[] _vertices;
    int[] _triangles;
    Mesh mesh = null;

    public void Line(LineRendererPoint[] points, bool closeLine = false)
    {
        if (points == null)
        {
            Debug.LogWarning("Line / Array is Null!");
            return;
        }

        if (points.Length < 2)
        {
            Debug.LogWarning("Line / We need at least 2 positions!");
            return;
        }


        // Point Transforms are in world space, while mesh vertices must be in this object's local
        // space.
        Matrix4x4 worldToLocal = transform.worldToLocalMatrix;


        int segments = 2;
        float iDivSegments;
        int verticesCount = points.Length * segments;
        int pointsCount = points.Length;
        // One quad (six indices) between each neighbouring pair of points: 4 points give 3 * 1 * 6
        // = 18 indices.
        int trianglesCount = (pointsCount - 1) * (segments - 1) * 6;

        // Arrays are reallocated only when the point count changes; otherwise the previous buffers
        // are overwritten in place.
        if (_positions == null || _positions.Length != points.Length)
        {
            _positions = new Vector3[points.Length];

            _vertices = new Vector3[verticesCount];
            _triangles = new int[trianglesCount];

            _colors = new Color32[verticesCount];
            _uvs = new Vector2[verticesCount];

            _normals = new Vector3[pointsCount];
            _magnitudes = new float[pointsCount];
        }


        // Calculate Positions/Normals and Color

        int i, j, k;
        int id;
        float accDist, totalLength = 0f;
        Vector3 pointNormalized;
        // Seeding with the first point makes its own segment length and direction zero.
        Vector3 lastPosition = worldToLocal.MultiplyPoint3x4(points[0].point.position);

        accDist = 0f;

        // Get Total Line Length
        totalLength = 0f;
        UnityEngine.Color32 rgba = Color.white;



        for (k = 0; k < pointsCount; k++)
        {
            _positions[k] = worldToLocal.MultiplyPoint3x4(points[k].point.position);

            // Direction from the previous point to this one; its length is stored in _magnitudes
            // and summed into totalLength.
            _normals[k].x = _positions[k].x - (lastPosition).x;
            _normals[k].y = _positions[k].y - (lastPosition).y;
            _normals[k].z = _positions[k].z - (lastPosition).z;

            _magnitudes[k] = Mathf.Sqrt(_normals[k].x * _normals[k].x + _normals[k].y * _normals[k].y + _normals[k].z * _normals[k].z);

            // Duplicate consecutive points give a zero-length segment, which keeps a zero
            // direction instead of being divided by zero.
            if (_magnitudes[k] != 0)
            {
                _normals[k].x /= _magnitudes[k];
                _normals[k].y /= _magnitudes[k];
                _normals[k].z /= _magnitudes[k];
            }

            totalLength += _magnitudes[k];
            lastPosition = _positions[k];

        }




        // The first point has no incoming segment, so it takes the direction toward the second
        // point.
        _normals[0] = (_positions[1] - _positions[0]).normalized;



        // Vertices
        Vector3 tangent;
        Vector3 nextTangent;
        Vector3 centerPoint;
        Vector3 endNormal;

        int triangleIndex = 0;
        // Crossing (x,y,z) with forward gives (y,-x,0), the perpendicular in the XY plane; (1,0,0)
        // gives (0,-1,0).
        nextTangent = Vector3.Cross(_normals[0], Vector3.forward);
        int normalsAmount = _normals.Length;
        int normalsAmountMinusOne = normalsAmount - 1;

        i = 0;
        while (i < verticesCount)
        {
            j = i / segments;

            centerPoint = _positions[j];
            float halfSize = points[j].size * 0.5f;
            rgba = points[j].color;
                    
            pointNormalized = _normals[j];
            tangent = Vector3.Cross(pointNormalized, Vector3.forward);
            // The width direction averages this point's perpendicular with the next one's to mitre
            // the corner; the last point instead pairs with the previous point's perpendicular,
            // left over from the end of the loop.
            if (j < normalsAmountMinusOne)
            {
                nextTangent = Vector3.Cross(_normals[j + 1], Vector3.forward);
            }

            // V runs from 0 at the first point to 1 at the last, as the fraction of total length
            // covered so far.
            accDist += _magnitudes[j] / totalLength;

            for (k = 0; k < segments; k++)
            {
                id = i + k;

                iDivSegments = (float)k / (float)(segments - 1);

                // Example: centre (0,0,0), size 1, direction (1,0,0) on both sides gives
                // perpendicular (0,-1,0), so the vertices land at (0,0.5,0) and (0,-0.5,0).
                _vertices[id] =
                    centerPoint
                    + (Vector3.Lerp(tangent, nextTangent, 0.5f).normalized) * (-1f + iDivSegments * 2f) * halfSize;
                _colors[id] = rgba;
                _uvs[id].x = iDivSegments;
                _uvs[id].y = accDist;

                // From the second point on, the k=1 vertex closes a quad with the previous pair:
                // at i=2, id=3 gives triangles 0,2,3 and 0,3,1.
                if (i != 0 && k != 0)
                {
                    _triangles[triangleIndex] = id - segments - 1;
                    _triangles[triangleIndex + 1] = id - 1;
                    _triangles[triangleIndex + 2] = id;
                    _triangles[triangleIndex + 3] = id - segments - 1;
                    _triangles[triangleIndex + 4] = id;
                    _triangles[triangleIndex + 5] = id - segments;
                    triangleIndex += 6;
                }
            }

            nextTangent = tangent;

            i += segments;
        }

        // Close This Line if needed
        if (closeLine)
        {
            // Closing moves both the first and the last vertex pairs onto one shared pair at the
            // midpoint of the end points, using the mean width and direction, so the ends meet.
            float sizeMiddle = Mathf.Lerp(points[0].size, points[pointsCount - 1].size, 0.5f) * 0.5f;
            endNormal = Vector3.Cross(Vector3.Lerp(_normals[0], _normals[pointsCount - 1], 0.5f).normalized, Vector3.forward);

            Vector3 lerpCenter = Vector3.Lerp(_positions[0], _positions[pointsCount - 1], 0.5f);
            Vector3 lerpA = lerpCenter - endNormal * sizeMiddle;
            Vector3 lerpB = lerpCenter + endNormal * sizeMiddle;

            float lerpStepMinusOne = segments - 1;
            for (k = 0; k < segments; k++)
            {
                float k_DivisionY = k / lerpStepMinusOne;

                int lerpDown = verticesCount - segments + k;
                int lerpUp = k;

                _vertices[lerpDown] =
                    _vertices[lerpUp] =
                        Vector3.Lerp(lerpA, lerpB, k_DivisionY);

                _colors[lerpDown] =
                    _colors[lerpUp] =
                        Color32.Lerp(_colors[lerpDown], _colors[lerpUp], 0.5f);
            }
        }
        else
        {
            // An open line squares off its end across the final segment's direction rather than
            // the averaged one.
            float halfSize = points[pointsCount - 1].size * 0.5f;
            endNormal = Vector3.Cross(_normals[pointsCount - 1], Vector3.forward);

            Vector3 pos = _positions[pointsCount - 1];
            Vector3 posA = pos - endNormal * halfSize;
            Vector3 posB = pos + endNormal * halfSize;

            float lerpStepMinusOne = segments - 1;
            for (k = 0; k < segments; k++)
            {
                float k_DivisionY = k / lerpStepMinusOne;

                int lerpDown = verticesCount - segments + k;

                _vertices[lerpDown] = Vector3.Lerp(posA, posB, k_DivisionY);
                _colors[lerpDown] = _colors[lerpDown];
            }
        }



        // Create the Mesh

        if (mesh == null)
        {
            mesh = new Mesh();
        }
        else
        {
            // Clear drops the previous triangles, so a vertex array of another length can be
            // assigned before the new indices.
            mesh.Clear();
        }


        mesh.vertices = _vertices;
        mesh.triangles = _triangles;
        mesh.uv = _uvs;
        mesh.colors32 = _colors;
    }
}
