/*
 * Builds and keeps the off-screen render targets for the camera it sits on: a main texture sized
 * to the screen divided by `downsampling`, and a smaller reflection copy. Both are rebuilt from
 * `QualitySettingsManager` values whenever the screen size or `downsampling` changes, when either
 * texture is missing, or when reflection or antialiasing settings change. Each rebuild frees the
 * old textures first, then hands the new pair to `OnRenderTextureCreated`. With postprocessing
 * off, both are freed and left null. Disabling the component frees them.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraRenderTexture : MonoBehaviour
{
    /// <summary>
    /// Raised after every rebuild with (main, reflection) textures. Either argument can be null
    /// when postprocessing or reflections are off, so subscribers must handle null.
    /// </summary>
    public static Action<RenderTexture, RenderTexture> OnRenderTextureCreated;

    [Range(1, 8)]
    public int downsampling = 1;

    protected Camera _camera;

    /// <summary>
    /// Screen size and `downsampling` from the last rebuild check, compared in
    /// `CreateRenderTextures` to detect changes.
    /// </summary>
    private int lastCameraPixelWidth;
    private int lastCameraPixelHeight;
    private int lastDownsampling;

    private RenderTexture _renderTexture;
    private RenderTexture _downsampledRenderTexture;

    public Camera camera
    {
        get
        {
            if (_camera == null)
            {
                _camera = GetComponent<Camera>();
            }
            return _camera;
        }
    }

    /// <summary>
    /// Forces a rebuild of both textures when the main texture is missing. It still returns null
    /// while postprocessing is off, because the rebuild clears it again.
    /// </summary>
    public RenderTexture renderTexture
    {
        get
        {
            if (_renderTexture == null)
            {
                CreateRenderTextures(true);
            }
            return _renderTexture;
        }
    }

    /// <summary>
    /// A null value forces a rebuild of both textures, not only this one. It stays null when
    /// reflections or postprocessing are off.
    /// </summary>
    public RenderTexture downsampledRenderTexture
    {
        get
        {
            if (_downsampledRenderTexture == null)
            {
                CreateRenderTextures(true);
            }
            return _downsampledRenderTexture;
        }
    }

    void OnEnable()
    {
        CreateRenderTextures();
    }

    void OnDisable()
    {
        Clear();
    }

    void Awake()
    {
        // Subscriptions are made once here and removed in `OnDestroy`, so the static events never
        // call back into a destroyed component.
        QualitySettingsManager.onReflectionChanged += OnReflectionChanged;
        QualitySettingsManager.onAntialiasingChanged += OnAntialiasingChanged;
    }

    void OnDestroy()
    {
        QualitySettingsManager.onReflectionChanged -= OnReflectionChanged;
        QualitySettingsManager.onAntialiasingChanged -= OnAntialiasingChanged;
    }

    private void OnReflectionChanged(int reflections)
    {
        CreateRenderTextures(true);
    }

    private void OnAntialiasingChanged(int antialiasing)
    {
        CreateRenderTextures(true);
    }

    void OnPreCull()
    {
        CreateRenderTextures();
    }

    private void UpdateReflectionTexture()
    {
        if (QualitySettingsManager.reflections > 0 && QualitySettingsManager.postprocess)
        {
            // Maps reflection quality to a divisor, with higher quality giving a larger texture.
            // Quality 1 gives 3, 2 gives 2, and 3 or more gives 1. For example, at 1920x1080 with
            // quality 1 the texture is 640x360. It has no depth buffer.
            int reflectionScale = 4 - Mathf.Clamp(QualitySettingsManager.reflections, 1, 3);

            _downsampledRenderTexture = CreateRenderTexture(_downsampledRenderTexture, Screen.width, Screen.height, reflectionScale, 0);
        }
        else
        {
            _downsampledRenderTexture = ClearRendertTexture(_downsampledRenderTexture);
        }
    }

    private void UpdateMainTexture()
    {
        if (QualitySettingsManager.postprocess)
        {
            // The main texture gets a 24-bit depth buffer and the current antialiasing level. The
            // reflection texture is only refreshed inside this branch.
            _renderTexture = CreateRenderTexture(_renderTexture, Screen.width, Screen.height, downsampling, 24, QualitySettingsManager.antialiasing);
            UpdateReflectionTexture();
        }
        else
        {
            _renderTexture = ClearRendertTexture(_renderTexture);
            _downsampledRenderTexture = ClearRendertTexture(_downsampledRenderTexture);
        }
    }

    private void CreateRenderTextures(bool force = false)
    {
        // `force` skips the change checks. The recorded values below are updated on every call,
        // whether or not a rebuild happened.
        if (force || lastCameraPixelWidth != Screen.width || lastCameraPixelHeight != Screen.height || lastDownsampling != downsampling || _renderTexture == null || _downsampledRenderTexture == null)
        {
            UpdateMainTexture();

            if (OnRenderTextureCreated != null)
            {
                OnRenderTextureCreated(_renderTexture, _downsampledRenderTexture);
            }
        }

        lastCameraPixelWidth = Screen.width;
        lastCameraPixelHeight = Screen.height;

        lastDownsampling = downsampling;
    }

    private RenderTexture CreateRenderTexture(RenderTexture rt, int width, int height, int downsample = 1, int depthbuffer = 24, int antialiasing = 0)
    {
        // The old texture is released and destroyed before its replacement is made. Callers must
        // store the returned texture, because the passed reference is dead afterwards.
        ClearRendertTexture(rt);

        // Rounds up so no screen pixel is lost. For example, width 1921 with downsample 2 gives
        // 961.
        int w = Mathf.CeilToInt((float)width / downsample);
        int h = Mathf.CeilToInt((float)height / downsample);

        rt = new RenderTexture(w, h, depthbuffer, RenderTextureFormat.Default, RenderTextureReadWrite.Default);

        // Antialiasing is applied before `Create` below, while the texture is not yet allocated.
        UpdateAntialiasing(rt, antialiasing);

        rt.anisoLevel = 0;
        rt.filterMode = FilterMode.Bilinear;
        rt.generateMips = false;
        rt.wrapMode = TextureWrapMode.Clamp;

        if (!rt.IsCreated())
        {
            rt.Create();
        }

        return rt;
    }

    protected void UpdateAntialiasing(RenderTexture rt, int antialiasing = 0)
    {
        // Level 1 becomes 2 samples, 2 becomes 4, and 3 becomes 8. Any other positive level sets 1
        // sample. Zero or a negative level leaves the texture's default.
        if (antialiasing > 0)
        {
            int antialias = 1;

            if (antialiasing == 1)
            {
                antialias = 2;
            }
            else if (antialiasing == 2)
            {
                antialias = 4;
            }
            else if (antialiasing == 3)
            {
                antialias = 8;
            }

            rt.antiAliasing = antialias;
        }
    }

    protected RenderTexture ClearRendertTexture(RenderTexture rt)
    {
        if (rt != null)
        {
            // Unbinds the texture if it is the current render target before it is released and
            // destroyed.
            if (RenderTexture.active == rt)
            {
                RenderTexture.active = null;
            }

            if (rt.IsCreated())
            {
                rt.Release();
            }

            UnityEngine.Object.Destroy(rt);
        }
        // Always returns null so callers can free a texture and clear their field in one
        // assignment.
        return null;
    }

    public void Clear()
    {
        _renderTexture = ClearRendertTexture(_renderTexture);
        _downsampledRenderTexture = ClearRendertTexture(_downsampledRenderTexture);
    }
}
