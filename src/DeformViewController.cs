/*
 * Draws the main camera's view onto a screen-filling mesh that a child orthographic camera
 * renders. This allows the image to be shown unchanged, bent around a target point, or blurred
 * with a tint. `Awake` builds the child camera and the mesh on a dedicated layer. Then `OnPreCull`
 * points the main camera at `CameraRenderTexture`'s main texture each frame and picks the mesh
 * material, and `OnPostRender` points it back at the screen. `DoPostprocess` works on the rendered
 * texture: it copies it for reflections and blurs it in place. The component enables and disables
 * itself with the postprocess quality setting.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class DeformViewController : MonoBehaviour
{
    public const int DEFAULT_BLUR_ITERATIONS = 10;
    public const float DEFAULT_BLUR_RADIUS = 0.005f;
    public const int cullingLayer = 30;
    /// <summary>
    /// The child camera sees only layer 30, which holds just the postprocess mesh. Because of this,
    /// nothing else is drawn twice.
    /// </summary>
    private const int cullingMask = 1 << cullingLayer;

    /// <summary>
    /// Grid resolution of the quad mesh. It is read only when the mesh is first built, so later
    /// changes have no effect.
    /// </summary>
    [Range(1, 256)] public int segmentsH = 64;
    [Range(1, 256)] public int segmentsV = 64;
    /// <summary>
    /// Divides half the main camera's world-space diagonal to give the deform radius. For example,
    /// a 10-unit diagonal with radius 2 gives 2.5.
    /// </summary>
    public float radius = 2.0f;
    public Color blurColor = Color.white;
    /// <summary>
    /// When zero, the plain texture is shown. Any other value selects the deform material and is
    /// passed to it as its fourth parameter.
    /// </summary>
    public float progress = 0f;
    [Range(0, 1)]
    public float blurRadius = 0f;

    protected float _radius = 0.0f;
    protected Camera _overlayCamera;

    protected GameObject postprocessGO;
    protected MeshFilter meshFilter;
    protected MeshRenderer meshRenderer;

    private float lastWidth;
    private float lastHeigth;

    public Camera overlayCamera
    {
        get
        {
            return _overlayCamera;
        }
    }

    protected CameraController _cameraController;

    public CameraController cameraController
    {
        get
        {
            if (_cameraController == null)
            {
                _cameraController = GetComponent<CameraController>();
            }
            return _cameraController;
        }
    }

    public CameraRenderTexture cameraRenderTexture;

    public Transform target;
    protected Vector2 _center;
    protected Rect _worldRect;

    public Vector2 center
    {
        get
        {
            return _center;
        }
    }

    public Rect worldRect
    {
        get
        {
            return _worldRect;
        }
    }

    protected Material _defaultMaterial = null;
    protected Material _deformMaterial = null;
    protected Material _blurMaterial = null;
    protected Material _menuMaterial = null;

    public Material defaultMaterial
    {
        get
        {
            if (_defaultMaterial == null)
            {
                // Each material is created on first use from a shader looked up by name. A shader
                // that is not found leaves the getter creating from a null shader.
                _defaultMaterial = new Material(Shader.Find("Unlit/Texture"));
            }
            return _defaultMaterial;
        }
    }

    public Material deformMaterial
    {
        get
        {
            if (_deformMaterial == null)
            {
                _deformMaterial = new Material(Shader.Find("Melderel/BarkEffect"));
            }
            return _deformMaterial;
        }
    }

    public Material blurMaterial
    {
        get
        {
            if (_blurMaterial == null)
            {
                _blurMaterial = new Material(Shader.Find("Filters/GaussianBlur"));
            }
            return _blurMaterial;
        }
    }

    public Material menuMaterial
    {
        get
        {
            if (_menuMaterial == null)
            {
                _menuMaterial = new Material(Shader.Find("Melderel/Menu"));
            }
            return _menuMaterial;
        }
    }

    void Awake()
    {
        if (_overlayCamera == null)
        {
            GameObject postprocessCameraGO = new GameObject("Postprocess Camera");
            // The child camera sits at the main camera's origin. With orthographic size 1 it sees
            // 2 units of height, which the mesh scale in `OnPreCull` matches.
            postprocessCameraGO.transform.SetParent(cameraController.camera.transform);
            postprocessCameraGO.transform.localPosition = Vector3.zero;

            _overlayCamera = postprocessCameraGO.AddComponent<Camera>();
            _overlayCamera.orthographic = true;
            _overlayCamera.orthographicSize = 1f;
            _overlayCamera.backgroundColor = Color.black;
            _overlayCamera.clearFlags = CameraClearFlags.Nothing;
            _overlayCamera.cullingMask = cullingMask;
            // The near plane is just behind the camera and the far plane is at 10. This keeps the
            // mesh, placed 0.2 units ahead, inside the visible range.
            _overlayCamera.nearClipPlane = -0.01f;
            _overlayCamera.farClipPlane = 10f;
            _overlayCamera.depth = 0f;
        }

        if (postprocessGO == null)
        {
            postprocessGO = new GameObject("Postprocess Mesh");
            postprocessGO.transform.SetParent(_overlayCamera.transform);
            postprocessGO.transform.localPosition = new Vector3(0, 0, 0.2f);
            postprocessGO.layer = cullingLayer;
            meshFilter = postprocessGO.AddComponent<MeshFilter>();
            meshFilter.sharedMesh = mesh;
            meshRenderer = postprocessGO.AddComponent<MeshRenderer>();
        }

        QualitySettingsManager.onPostgprocessChanged += onPostgprocessChanged;
        // Applies the current postprocess setting at startup. Later changes arrive through
        // `onPostgprocessChanged`.
        enabled = QualitySettingsManager.postprocess;
    }

    void OnDestroy()
    {
        QualitySettingsManager.onPostgprocessChanged -= onPostgprocessChanged;
    }

    private void onPostgprocessChanged(bool postprocess)
    {
        enabled = postprocess;
    }

    public void UpdateRect()
    {
        // Viewport corners (0,0) and (1,1) give the bottom-left and top-right of the main camera's
        // view in world space. From these come the deform radius and `_worldRect`'s size.
        Vector2 left = cameraController.camera.ViewportToWorldPoint(Vector3.zero);
        Vector2 right = cameraController.camera.ViewportToWorldPoint(Vector3.one);
        _radius = Vector2.Distance(left, right) * 0.5f / radius;
        _worldRect = new Rect(0, 0, Mathf.Abs(left.x - right.x), Mathf.Abs(left.y - right.y));

        _center = Vector2.zero;
        if (target != null)
        {
            // The target's viewport position, where (0.5, 0.5) is screen centre. The z component
            // is dropped by the Vector2 conversion.
            _center = cameraController.camera.WorldToViewportPoint(target.transform.position);
        }
    }

    void OnEnable()
    {
        if (QualitySettingsManager.postprocess)
        {
            if (cameraRenderTexture != null)
            {
                cameraRenderTexture.enabled = true;
            }

            postprocessGO.SetActive(true);
            // Clearing only depth lets the mesh draw over what the main camera already left in the
            // frame.
            _overlayCamera.clearFlags = CameraClearFlags.Depth;
        }
        else
        {
            _overlayCamera.clearFlags = CameraClearFlags.Nothing;
        }
    }

    void OnDisable()
    {
        // Sends the main camera back to the screen so it renders normally while postprocessing is
        // off.
        cameraController.camera.targetTexture = null;
        if (cameraRenderTexture != null)
        {
            cameraRenderTexture.enabled = false;
        }
        if (_overlayCamera != null)
        {
            _overlayCamera.clearFlags = CameraClearFlags.Nothing;
        }
        postprocessGO.SetActive(false);
    }


    void OnPreCull()
    {
        UpdateRect();

        if (QualitySettingsManager.postprocess)
        {
            // Re-points the main camera at the texture every frame, because `OnPostRender` resets
            // it.
            cameraController.camera.targetTexture = cameraRenderTexture.renderTexture;

            if (blurRadius <= 0)
            {
                if (progress == 0)
                {
                    if (defaultMaterial != null)
                    {
                        defaultMaterial.mainTexture = cameraRenderTexture.renderTexture;
                        meshRenderer.sharedMaterial = defaultMaterial;
                    }
                }
                else
                {
                    if (deformMaterial != null)
                    {
                        // Offsets are measured from screen centre. For example, a target at
                        // viewport (0.7, 0.5) gives (-0.2, 0).
                        deformMaterial.SetVector("_Params", new Vector4(1f - _center.x - 0.5f, 1f - _center.y - 0.5f, _radius, progress));
                        deformMaterial.SetVector("_Params2", new Vector4(cameraController.camera.aspect, 1, 1, 1));
                        deformMaterial.mainTexture = cameraRenderTexture.renderTexture;
                        meshRenderer.sharedMaterial = deformMaterial;
                    }
                }
            }
            else
            {
                menuMaterial.mainTexture = cameraRenderTexture.renderTexture;
                meshRenderer.sharedMaterial = menuMaterial;
            }
        }
        else
        {
            cameraController.camera.targetTexture = null;
            menuMaterial.mainTexture = null;
            meshRenderer.sharedMaterial = menuMaterial;
        }

        // The mesh is 2 units high to fill the child camera's view. It is 2 times the aspect ratio
        // wide so it spans the full screen width.
        postprocessGO.transform.localScale = new Vector3(2f * cameraController.camera.aspect, 2f, 1f);
    }

    void OnPostRender()
    {
        // Returns the main camera to the screen after each render, so only the pass set up in
        // `OnPreCull` goes to the texture.
        cameraController.camera.targetTexture = null;
    }

    public void DoPostprocess()
    {
        if (QualitySettingsManager.postprocess)
        {
            if (QualitySettingsManager.reflections > 0)
            {
                // Copies the full-size frame into the smaller reflection texture, scaling it down.
                Graphics.Blit(cameraRenderTexture.renderTexture, cameraRenderTexture.downsampledRenderTexture);
            }

            if (blurRadius > 0)
            {
                // Asks for a quarter-size main texture while blurred. `CameraRenderTexture`
                // rebuilds it at its next check.
                cameraRenderTexture.downsampling = 4;
                menuMaterial.SetColor("_Color", Color.Lerp(new Color(1f, 1f, 1f, 0.5f), blurColor, blurRadius));
                // Iterations and blur radius both scale with `blurRadius`. For example, 0.35 gives
                // ceil(3.5) = 4 iterations at radius 0.00175.
                BlurTexture(cameraRenderTexture.renderTexture, Mathf.CeilToInt(DEFAULT_BLUR_ITERATIONS * blurRadius), DEFAULT_BLUR_RADIUS * blurRadius);
            }
            else
            {
                cameraRenderTexture.downsampling = 1;
            }
        }
    }

    public void BlurTexture(RenderTexture inRT, int iterations, float radius)
    {
        RenderTexture tempRT = RenderTexture.GetTemporary(inRT.width, inRT.height, 0, RenderTextureFormat.Default, RenderTextureReadWrite.sRGB);
        tempRT.filterMode = FilterMode.Bilinear;
        tempRT.wrapMode = TextureWrapMode.Clamp;
        tempRT.Create();

        blurMaterial.SetFloat("_Radius", radius);

        // Each iteration runs shader pass 0 into the temporary texture and pass 1 back into the
        // input. The blurred result therefore ends up in `inRT`.
        for (int i = 0; i < iterations; i++)
        {
            Graphics.Blit(inRT, tempRT, blurMaterial, 0);
            Graphics.Blit(tempRT, inRT, blurMaterial, 1);
        }
        RenderTexture.ReleaseTemporary(tempRT);
        tempRT = null;
    }

    private Mesh _mesh = null;

    public Mesh mesh
    {
        get
        {
            if (_mesh == null)
            {
                // Built once on first use, including from `Awake` when the mesh object is set up.
                _mesh = PrimitiveUtils.Quad(Vector2.one, segmentsH, segmentsV);
            }
            return _mesh;
        }
    }
}
