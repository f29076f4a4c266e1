/*
 * Simulates and draws a 2D water surface. Init sizes the trigger collider and allocates one spring
 * height per column edge. LateUpdate culls against the camera frustum, finds the on-screen
 * columns, fits the collider to that span, and rebuilds a mesh of three rows (wavy surface, fade
 * line, bottom). FixedUpdate relaxes the spring heights only after a visible LateUpdate, and
 * rigidbodies in the trigger push them through ApplyVelocity. Quality events and every rebuild
 * reapply the reflection texture.
 */
using UnityEngine;
using SVGImporter.Rendering;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(BoxCollider2D))]
public class WaterAnimator : MonoBehaviour {
	[HideInInspector]
	public MeshFilter _meshFilter;
	[HideInInspector]
	public MeshRenderer _meshRenderer;
	
	public Vector2 size = new Vector2(1f, 1f);
	public Vector2 segmentSize = new Vector2(0.5f, 0.5f);
	public float speed = 1f;

    protected int hSegments;
	protected int vSegments;

	[Header("Wave A")]
	public float amplitudeA = 1f;
	public float waveScaleA = 0.1f;
	public float speedA = 1f;
	
	[Header("Wave B")]
	public float amplitudeB = 1f;
	public float waveScaleB = 0.1f;
	public float speedB = 1f;

	/// <summary>
	/// Each physics step keeps 95% of a node's velocity, so ripples die out.
	/// </summary>
	private float damping = 0.95f;
	private float intensity = 100f;
	/// <summary>
	/// The middle row sits at midPoint of the depth, and its v coordinate is inverseMidPoint (1 -
	/// 0.2), which keeps texture and geometry aligned.
	/// </summary>
	private float midPoint = 0.2f;
	private float inverseMidPoint = 0.8f;

	public Vector2 offset;
	public SVGTransform2D uvTransform;
	protected Vector2 halfSize;
	private float minColliderX;
	private float maxColliderX;
	private int segmentsX;
	private int segmentsY;

	protected BoxCollider2D _boxCollider;
	protected Texture reflectionTexture;
	protected bool isInFrustum;

	private Vector2 colliderDelta;

	/// <summary>
	/// The collider is fetched lazily, and added if it is missing, so Init can run before any other
	/// lookup.
	/// </summary>
	public BoxCollider2D boxCollider {
		get {
			if (_boxCollider == null) {
				_boxCollider = gameObject.GetComponent<BoxCollider2D>();
				if (_boxCollider == null) {
					_boxCollider = gameObject.AddComponent<BoxCollider2D>();
				}
			}
			return _boxCollider;
		}
	}

	void Awake () {
        QualitySettingsManager.onReflectionChanged += OnReflectionChanged;
        QualitySettingsManager.onPostgprocessChanged += OnPostgprocessChanged;
    }

    void OnDestroy () {
        QualitySettingsManager.onReflectionChanged -= OnReflectionChanged;
        QualitySettingsManager.onPostgprocessChanged -= OnPostgprocessChanged;
    }

    void OnReflectionChanged (int reflections) {
        UpdateMaterial();
    }

    void OnPostgprocessChanged (bool postprocess) {
        UpdateMaterial();
    }

    public void UpdateMaterial () {
        // A reflection texture is used only when post-processing is on and reflections are above
        // zero; otherwise the slot is cleared to null.
        if (QualitySettingsManager.postprocess && QualitySettingsManager.reflections > 0)
        {
            reflectionTexture = CameraController.instance.cameraRenderTexture.downsampledRenderTexture;
        }
        else
        {
            reflectionTexture = null;
        }

		if (_meshRenderer == null) {
			_meshRenderer = GetComponent<MeshRenderer>();
			if (_meshRenderer == null) {
				_meshRenderer = gameObject.AddComponent<MeshRenderer>();
			}
		}

        if (_meshRenderer == null || _meshRenderer.sharedMaterial == null) {
			return;
		}

        if (_meshRenderer.sharedMaterial.HasProperty("_Reflection"))
        {
            // Setting the texture on sharedMaterial changes every renderer that shares that
            // material.
            _meshRenderer.sharedMaterial.SetTexture("_Reflection", reflectionTexture);
        }
    }

    // Use this for initialization
    void Start () {
		Init();
	}

    protected UnityEngine.Mesh mesh;
	protected Vector3[] vertices;
	protected int[] triangles;
	protected Vector2[] uvs;
	protected Vector2[] uvs2;
	protected Color32[] colors;

    private float elapsedTime;
    private float elapsedTimeA;
    private float elapsedTimeB;

    private float minRoundedX;
    private float maxRoundedX;
    private float[] currentNodeState;
    private float[] velocityNodeState;

    /// <summary>
    /// Set by LateUpdate when the water is visible; it gates FixedUpdate so physics only touches
    /// columns that were just computed.
    /// </summary>
    private bool frameUpdated;

    protected Bounds colliderBounds;

    public void Init () {

		if (mesh == null) {
			mesh = new Mesh();
		}

		elapsedTime = 0f;
		frameUpdated = false;

        if (_meshFilter == null) {
			_meshFilter = GetComponent<MeshFilter>();

			if (_meshFilter == null) {
				_meshFilter = gameObject.AddComponent<MeshFilter>();
			}
		}

		if (_meshRenderer == null) {
			_meshRenderer = GetComponent<MeshRenderer>();
			if (_meshRenderer == null) {
				_meshRenderer = gameObject.AddComponent<MeshRenderer>();
			}
		}

        // Only the width is taken from size; the collider keeps its existing height.
        boxCollider.size = new Vector2(size.x, boxCollider.size.y);
        boxCollider.offset = offset;
        boxCollider.isTrigger = true;

        // The bounds are captured before the collider is disabled, and LateUpdate reuses their
        // height when resizing.
        colliderBounds = boxCollider.bounds;
        boxCollider.enabled = false;

        halfSize = size * 0.5f;
		minColliderX = boxCollider.offset.x - halfSize.x;
		maxColliderX = boxCollider.offset.x + halfSize.x;

        // Counts column edges, not columns: a width of 10 with 0.5 segments gives 20 + 1 = 21
        // nodes.
        segmentsX = Mathf.CeilToInt(size.x / segmentSize.x) + 1;
        segmentsY = Mathf.CeilToInt(size.y / segmentSize.y) + 1;

        currentNodeState = new float[segmentsX];
        velocityNodeState = new float[segmentsX];

		mainCamera = CameraController.instance.camera;
	}

    void FixedUpdate () {
		// Physics
		if (!isInFrustum || !frameUpdated) {
			return;
		}

        deltaTime = Time.fixedDeltaTime;
		// fixedSegmentStart is clamped to at least 1, so node - 1 is always a valid index.
		for (int node = fixedSegmentStart; node < fixedSegmentEnd; node++) {
			// Lef node = a[node - 1]
			// Right node = a[node + 1]
			// Center node = a[node]

			// Acceleration rules
			velocityNodeState[node] += ((currentNodeState[node - 1] + currentNodeState[node + 1]) / 3f - currentNodeState[node]);

			// Damping
			velocityNodeState[node] *= damping;

			// Update node
			currentNodeState[node] += velocityNodeState[node] * deltaTime;
		}
	}

    /// <summary>
    /// Unlike Mathf.InverseLerp, this does not clamp, so values outside the range map below 0 or
    /// above 1. from == to divides by zero.
    /// </summary>
    protected float InverseLerp (float from, float to, float value) {
        return (value - from) / (to - from);
    }

    Vector3 bottomLeft;
    Vector3 topRight;

    float minX;
    float maxX;
    
    
    float screenWidth;

	int minSegmentX;
	int maxSegmentX;
    int visibleSegmentsX;
    Camera mainCamera;
    int visibleVertices;
	int visibleTriangles;

    int fixedSegmentStart;
    int fixedSegmentEnd;

	void LateUpdate () {
		CameraController.instance.UpdateFrustumBounds();
        Bounds frustumBounds = CameraController.instance.frustumBounds;
        // The box is centred half a height below offset, so its top edge is the water surface.
        Bounds worldBounds = new Bounds(transform.position + new Vector3(offset.x, offset.y - size.y * 0.5f, 0f), new Vector3(size.x, size.y, 1f));

        isInFrustum = CameraController.instance.CheckFrustum(worldBounds);

		if (!isInFrustum) {
            frameUpdated = false;
			boxCollider.enabled = false;
			return;
		}
        else {
            frameUpdated = true;
        }

        // Frustum corners are moved into local space so the column math shares the collider's
        // coordinates.
        bottomLeft = transform.InverseTransformPoint(frustumBounds.min);
        topRight = transform.InverseTransformPoint(frustumBounds.max);

        minX = Mathf.Clamp(bottomLeft.x, minColliderX, maxColliderX);
		maxX = Mathf.Clamp(topRight.x, minColliderX, maxColliderX);

		// The minimum is floored and the maximum ceiled, so partly visible columns are kept. With
		// edges -5..5 and 21 nodes, minX -2.3 gives 0.27 × 20 = 5.4, so 5, and maxX 2.3 gives
		// 14.6, so 15.
		minSegmentX = Mathf.FloorToInt(Mathf.InverseLerp(minColliderX, maxColliderX, minX) * (segmentsX - 1));
        maxSegmentX = Mathf.CeilToInt(Mathf.InverseLerp(minColliderX, maxColliderX, maxX) * (segmentsX - 1));

		// Snaps the span to column edges: -5 + 5 × 0.5 = -2.5, and likewise 2.5 for the maximum.
		minRoundedX = minColliderX + (minSegmentX * (maxColliderX - minColliderX) / (segmentsX - 1));
        maxRoundedX = minColliderX + (maxSegmentX * (maxColliderX - minColliderX) / (segmentsX - 1));

        screenWidth = Mathf.Abs(minX - maxX);
        visibleSegmentsX = Mathf.Abs(maxSegmentX - minSegmentX);

        fixedSegmentStart = Mathf.Clamp(minSegmentX, 1, maxSegmentX);
        fixedSegmentEnd = Mathf.Clamp(maxSegmentX, minSegmentX, segmentsX);

        // Three vertices per visible edge and four triangles per column: 10 columns give 33
        // vertices and 120 indices.
        visibleVertices = (visibleSegmentsX + 1) * 3;
		visibleTriangles = visibleSegmentsX * 4 * 3;

        deltaTime = Time.deltaTime;
		elapsedTime += deltaTime;
		elapsedTimeA += deltaTime * speed * speedA;
		elapsedTimeB += deltaTime * speed * speedB;

        // The collider is disabled when the visible width is 0.1 or less.
        if (screenWidth <= 0.1f) {
            boxCollider.enabled = false;
        }
        else {
		    boxCollider.enabled = true;
            boxCollider.size = new Vector2(screenWidth, colliderBounds.size.y);
        }

		boxCollider.offset = new Vector2(Mathf.Lerp(minX, maxX, 0.5f), offset.y);

        // x scale is the visible water width as a fraction of the frustum width. y scale is the
        // water height as a fraction of the frustum height, negated to flip v.
        uvTransform.scale = new Vector2(screenWidth / Mathf.Abs(bottomLeft.x - topRight.x), -(size.y / Mathf.Abs(bottomLeft.y - topRight.y)));
        // Centres the rounded span, moved ahead by one frame of camera velocity, as a fraction
        // across the frustum, and places local y 0 within the frustum height.
        uvTransform.position = new Vector2(InverseLerp(bottomLeft.x, topRight.x, Mathf.Lerp(minRoundedX, maxRoundedX, 0.5f) + mainCamera.velocity.x * Time.deltaTime) - 0.5f * uvTransform.scale.x, InverseLerp(bottomLeft.y, topRight.y, 0f) - 1f * uvTransform.scale.y);
        Matrix4x4 transformMatrix = uvTransform.matrix;

        // Update Mesh
        if (vertices == null || vertices.Length != visibleVertices) {
			vertices = new Vector3[visibleVertices];
		}
		if (triangles == null || triangles.Length != visibleTriangles) {
			triangles = new int[visibleTriangles];
		}
		if (uvs == null || uvs.Length != visibleVertices) {
			uvs = new Vector2[visibleVertices];
		}
		if (uvs2 == null || uvs2.Length != visibleVertices) {
			uvs2 = new Vector2[visibleVertices];
		}
		if (colors == null || colors.Length != visibleVertices) {
			colors = new Color32[visibleVertices];
		}

		// Setup Vertices
		int numVertices = vertices.Length;
		int midIndex = (numVertices / 3) - 1;
		int doubleVertices = numVertices * 2;

		float eTime = elapsedTime;
		float halfETime = eTime * 0.5f;

		// Setup Triangles
		int triangleIndex = 0;
		int column = 0;

		float distanceOffset = (maxRoundedX - minRoundedX) * 0.25f;

		int nodeIndex = Mathf.FloorToInt(Mathf.InverseLerp(minColliderX, maxColliderX, minX) * (segmentsX - 0.5f));
        // Each step of 3 is one column edge: i is the surface, i+1 the fade line, i+2 the bottom.
        for (int i = 0; i < numVertices; i += 3) {
			int a = i + 1;
			int b = i + 2;
			int c = i + 3;

			// Vertex 0
			vertices[i].x = minRoundedX + column * (maxColliderX - minColliderX) / (segmentsX - 1);
			// Maps the vertex x back to its spring node, rounding to absorb float error.
			int localSegmentIndex = Mathf.RoundToInt(Mathf.InverseLerp(minColliderX, maxColliderX, vertices[i].x) * (segmentsX - 1));
			// The height is the spring node plus two sines; amplitudeA and amplitudeB multiply x,
			// so they set how tightly the waves repeat, and waveScaleA and waveScaleB set their
			// height.
			vertices[i].y = currentNodeState[localSegmentIndex] + Mathf.Sin(elapsedTimeA + vertices[i].x * amplitudeA) * waveScaleA + Mathf.Sin(elapsedTimeB + vertices[i].x * amplitudeB) * waveScaleB;

			// Vertex 1
			vertices[a].x = vertices[i].x;
			vertices[a].y = -size.y * midPoint;

			// Vertex 2 
			vertices[b].x = vertices[i].x;
			vertices[b].y = -size.y;

			// UV 0
			uvs[i].x = Mathf.InverseLerp(minRoundedX, maxRoundedX, vertices[i].x);
			uvs[i].y = 1f;
			
			// UV 1
			uvs[a].x = uvs[i].x;
			uvs[a].y = inverseMidPoint;

			// UV 2
			uvs[b].x = uvs[i].x;
			uvs[b].y = 0f;

			// The second UV set is the first passed through uvTransform's matrix.
			uvs2[i] = transformMatrix.MultiplyPoint(new Vector3(uvs[i].x, 1f));
			uvs2[a] = transformMatrix.MultiplyPoint(new Vector3(uvs[i].x, inverseMidPoint));
			uvs2[b] = transformMatrix.MultiplyPoint(new Vector3(uvs[i].x, 0f));

			// Vertex 0 Color
			colors[i] = Color.white;

			// Vertex 1 and 2 Color
			colors[b] = colors[a] = new Color32(255, 255, 255, 0);

			// The first edge has no left neighbour. From the second on, four triangles join it to
			// the previous edge; for i = 3 they are (3,0,1), (1,4,3), (4,1,2) and (2,5,4).
			if (i != 0) {
				triangles[triangleIndex + 0] = i;
				triangles[triangleIndex + 1] = i - 3;
				triangles[triangleIndex + 2] = i - 2;

				triangles[triangleIndex + 3] = i - 2;
				triangles[triangleIndex + 4] = i + 1;
				triangles[triangleIndex + 5] = i;

				triangles[triangleIndex + 6] = i + 1;
				triangles[triangleIndex + 7] = i - 2;
				triangles[triangleIndex + 8] = i - 1;

				triangles[triangleIndex + 9] = i - 1;
				triangles[triangleIndex + 10] = i + 2;
				triangles[triangleIndex + 11] = i + 1;

				triangleIndex += 12;
			}

			column++;
		}

		// Update mesh
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.uv = uvs;
		mesh.uv2 = uvs2;
		mesh.colors32 = colors;
		
		_meshFilter.sharedMesh = mesh;

        // Called every rebuild so the reflection texture follows the current quality settings.
        UpdateMaterial();
    }
	
	void ApplyVelocity(float velocity, Collider2D collider) {
		Vector2 localPosition = transform.InverseTransformPoint(collider.bounds.center);
		// Maps the collider's centre to a column, then spreads the push over its half-width: a
		// 1-wide collider with 0.5 columns reaches 1 column each way.
		int centerSegment = Mathf.FloorToInt( Mathf.InverseLerp(minColliderX, maxColliderX, localPosition.x) * (segmentsX - 1));
		int segmentOffset = Mathf.CeilToInt(collider.bounds.size.x * 0.5f / ((maxColliderX - minColliderX) / (segmentsX - 1)));

        int start = Mathf.Clamp(centerSegment - segmentOffset, 1, maxSegmentX - 1);
		int end = Mathf.Clamp(centerSegment + segmentOffset, 1, maxSegmentX - 1);

        if (start < (maxSegmentX - 1) && end > 0) {
			float mid = Mathf.Lerp((float)start, (float)end, 0.5f);
			// Guards the division below against zero.
			if (mid == 0f) {
				mid = 1f;
			}

			for (int i = start; i < end; i++) {
				// The end index is excluded, and the push grows with index. With start 4 and end
				// 8, mid is 6, so node 4 gets 0.67 × velocity and node 7 gets 1.17 ×.
				currentNodeState[i] += velocity * (i / mid);
			}
		}
	}

	float deltaTime;

    void OnTriggerStay2D(Collider2D collider) {
		Rigidbody2D rigidbody = collider.attachedRigidbody;
		if (rigidbody == null) {
			return;
		}

		// Falling bodies have negative y velocity, so they lower the surface; a vy of -5 pushes by
		// -0.05.
		ApplyVelocity(rigidbody.velocity.y * 0.01f, collider);
	}
}
