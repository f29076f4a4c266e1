/*
 * Acts as a singleton that owns the main orthographic camera and switches between a trajectory
 * follow, an object follow or a supplied custom behaviour, deactivating the others on each switch.
 * Its zoom setter also drives the field of view of both parallax cameras, from the ratio to the
 * zoom read in Awake. Before each cull it refreshes an axis-aligned frustum box, which the cheap
 * XY visibility tests read. Static methods run four tweens: circle and cinema-bar overlay
 * transitions, a bark deform and a blur. They all go through the instance, so Awake must have run
 * first.
 */
using System;
using UnityEngine;
using Melderel;

public enum TransitionType
{
    DEFAULT,
    DEATH
}

[RequireComponent(typeof(Camera))]
public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; any later instance logs an error and leaves this pointing at the
    /// first.
    /// </summary>
    private static CameraController _instance;
    public static CameraController instance
    {
        get
        {
            return _instance;
        }
    }

    [SerializeField]
    [UnityEngine.Serialization.FormerlySerializedAs("activeMovementType")]
    protected CameraMovementTypes _activeMovementType;
    public CameraMovementTypes activeMovementType
    {
        get
        {
            return _activeMovementType;
        }
        set
        {
            // Assigning the current value does nothing, so ActivateBehaviour runs only on a real
            // change. The replaced value is kept in _lastMovementType.
            if (_activeMovementType == value)
                return;
            _lastMovementType = _activeMovementType;
            _activeMovementType = value;
            ActivateBehaviour(_activeMovementType);
        }
    }
    
    protected CameraMovementTypes _lastMovementType;
    /// <summary>
    /// Taken from the serialized movement type in Awake and restored by ActivateDefaultBehaviour.
    /// </summary>
    protected CameraMovementTypes _defaultMovementType;

    public Camera paralaxCameraNear;
    public Camera paralaxCameraFar;
    public UnityEngine.EventSystems.Physics2DRaycaster raycaster;

    public TinyTween circleTransitionTween;
    public AudioListener audioListener;
    public TinyTween cinematicTransitionTween;
    public TinyTween barkEffectTween;
    public TinyTween blurTransitionTween;

    [HideInInspector]
    public CircleMaskController circleMaskController;
    [HideInInspector]
    public CinemaMaskController cinemaMaskController;
    [HideInInspector]
    public CameraRenderTexture cameraRenderTexture;
    [HideInInspector]
    public DeformViewController deformViewController;

    protected AbstractCameraBehaviour _activeBehavior;
    public AbstractCameraBehaviour activeBehavior
    {
        get
        {
            return _activeBehavior;
        }
    }

    public CALDAZACharacterController character;

    protected CameraTrajectoryFollow cameraTrajectoryFollow;
    protected CameraObjectFollow cameraObjectFollow;
    
    public Color blurColor = new Color(1, 1, 1, 0.5f);

	public AnimationCurve transitionCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
	public AnimationCurve deathTransitionCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

    /// <summary>
    /// Frame of the last static ForceUpdate. ActivateBehaviour uses it to snap any behaviour
    /// activated within the next two frames.
    /// </summary>
    private int forceUpdateFrame;

    protected Camera _camera;
    public Camera camera
    {
        get
        {
            // Looked up once on first access and cached; UpdateFrustumBounds reads the cached
            // field directly.
            if (_camera == null)
                _camera = gameObject.GetComponent<Camera>();
            return _camera;
        }
    }

    /// <summary>
    /// The orthographic size read in Awake; zoom values and the parallax field of view are measured
    /// against it.
    /// </summary>
    protected float _defaultZoom;
    public float defaultZoom
    {
        get
        {
            return _defaultZoom;
        }
    }
    /// <summary>
    /// Nothing in this class assigns it after initialisation.
    /// </summary>
    protected float _defaultZoomMultiplier = 1f;
    public float defaultZoomMultiplier
    {
        get
        {
            return _defaultZoomMultiplier;
        }
    }

    /// <summary>
    /// Corners cached from _frustumBounds by UpdateFrustumBounds so both CheckFrustum overloads can
    /// compare against them directly.
    /// </summary>
    protected Vector3 _frustumMin;
    protected Vector3 _frustumMax;
    protected Bounds _frustumBounds;
    public Bounds frustumBounds
    {
        get
        {
            return _frustumBounds;
        }
    }

    public float zoom
    {
        get
        {
            return camera.orthographicSize;
        }                                                                                                                                                                             
        set
        {
            // Zero is rejected because the field-of-view formula below divides by the new value.
            if (value == 0)
                return;
            camera.orthographicSize = value;
            if (value == 0 || _defaultZoom == 0)
                return;
            // This works out to 60 * value / _defaultZoom. With a default of 5, a value of 2.5
            // gives 30 and a value of 10 gives 120, which is clamped to 100.
            float fieldOfView = Mathf.Clamp((1 / (_defaultZoom / value)) * 60, 1, 100);
            // The parallax cameras are written only when their field of view actually changes.
            if (paralaxCameraNear.fieldOfView != fieldOfView)
                paralaxCameraNear.fieldOfView = fieldOfView;
            if (paralaxCameraFar.fieldOfView != fieldOfView)
                paralaxCameraFar.fieldOfView = fieldOfView;
        }
    }

    void Awake()
    {
        if (_instance!=null)
        {
            Debug.LogError("Camera Movement Controller should be singleton!!!");
        }
        else
        {
            _instance = this;
        }

        // Every FlareLayer on this object and its children is switched off.
        FlareLayer[] flares = base.GetComponentsInChildren<FlareLayer>();
        for (int i=0;i<flares.Length;++i)
            flares[i].enabled = false;

        // The render texture and deform controller are created when not assigned. A newly created
        // deform controller is wired to the same render texture.
        if(cameraRenderTexture == null)
        {
            cameraRenderTexture = gameObject.AddComponent<CameraRenderTexture>();
        }

        if (deformViewController == null)
        {
            deformViewController = gameObject.AddComponent<DeformViewController>();
            deformViewController.cameraRenderTexture = this.cameraRenderTexture;

            deformViewController.enabled = true;
        }
        
		// Each tween is created fresh here and stopped, so none plays until a static method calls
		// Play. Circle, cinematic and blur tweens run on unscaled time and keep going when the
		// time scale is 0; the bark tween uses scaled time.
		circleTransitionTween = new TinyTween(1f);
        circleTransitionTween.target = this;
	    circleTransitionTween.unscaledTime = true;
		circleTransitionTween.Stop();

		cinematicTransitionTween = new TinyTween(1f);
        cinematicTransitionTween.target = this;
	    cinematicTransitionTween.unscaledTime = true;
		cinematicTransitionTween.Stop();

        barkEffectTween = new TinyTween(1f);
        barkEffectTween.target = this;
        barkEffectTween.unscaledTime = false;
        barkEffectTween.Stop();
        // Deform progress falls as easing rises; for example, easing 0.25 gives progress 0.75. The
        // clamp keeps curves that overshoot within 0 to 1.
        barkEffectTween.OnUpdate=(tween)=>
        {
            deformViewController.progress = Mathf.Clamp01(1 - tween.easingProgress);
        };

        blurTransitionTween = new TinyTween(1f);
        blurTransitionTween.target = this;
        blurTransitionTween.unscaledTime = true;
        blurTransitionTween.Stop();

        // Both follow components must sit on this object, or the assignments below throw.
        cameraTrajectoryFollow = GetComponent<CameraTrajectoryFollow>();
        cameraTrajectoryFollow.cameraController = this;
        cameraObjectFollow = GetComponent<CameraObjectFollow>();
        cameraObjectFollow.cameraController = this;

        // Activated directly rather than through the property, whose setter would skip a value
        // equal to the current one.
        _defaultMovementType = activeMovementType;
        ActivateBehaviour(activeMovementType);
        // Recorded after activation. A ForceUpdate triggered inside that call computes zoom as 0 /
        // factor = 0, which the zoom setter ignores.
        _defaultZoom = camera.orthographicSize;

        camera.transparencySortMode = TransparencySortMode.Orthographic;        
    }

    void Start()
    {
        // Start runs after every Awake. It points the deform effect at the player's trigger, then
        // snaps the active behaviour into place.
        character = SceneManager.GetPlayer();
        deformViewController.target = character.trigger.transform;
        
        ForceUpdate();
    }
    
    protected void OnPreCull()
    {       
        // Refreshed before each cull so CheckFrustum sees this frame's camera. The blur colour is
        // pushed every frame as well.
        UpdateFrustumBounds();
        
        deformViewController.blurColor = blurColor;
    }

    public void DoPostprocess()
    {
        deformViewController.DoPostprocess();
    }
    
    /// <summary>
    /// Both built-in followers are deactivated even when neither one is the current behaviour.
    /// </summary>
    void DeactivateAllModes()
    {
        if (_activeBehavior != null)
            _activeBehavior.Deactivate();
        cameraTrajectoryFollow.Deactivate();
        cameraObjectFollow.Deactivate();
    }

    /// <summary>
    /// The box is 2·size·aspect wide, 2·size high and spans the near-to-far Z range, centred
    /// halfway along the camera's forward direction. For example, size 5 at 16:9 gives 17.78 by 10.
    /// </summary>
    public void UpdateFrustumBounds()
    {
        Vector3 near = _camera.transform.forward * _camera.nearClipPlane;
        Vector3 far = _camera.transform.forward * _camera.farClipPlane;
        Vector3 depth = Vector3.Lerp(near, far, 0.5f);
        Vector3 size = new Vector3(_camera.orthographicSize * _camera.aspect * 2, _camera.orthographicSize * 2,
                                    Mathf.Abs(near.z - far.z));
        _frustumBounds = new Bounds(_camera.transform.position + depth, size);
        _frustumMin = _frustumBounds.min;
        _frustumMax = _frustumBounds.max;
    }

    /// <summary>
    /// The bounds are taken relative to the transform's position. Bounds is a struct, so shifting
    /// it leaves the caller's copy untouched. Only X and Y overlap is tested, and touching edges
    /// count as visible.
    /// </summary>
    public bool CheckFrustum(Transform tranform, Bounds bounds)
    {
        bounds.center += tranform.position;
        return _frustumMin.x <= bounds.max.x && _frustumMax.x >= bounds.min.x &&
               _frustumMin.y <= bounds.max.y && _frustumMax.y >= bounds.min.y;
    }

    public bool CheckFrustum(Bounds bounds)
    {
        return _frustumMin.x <= bounds.max.x && _frustumMax.x >= bounds.min.x &&
               _frustumMin.y <= bounds.max.y && _frustumMax.y >= bounds.min.y;
    }

	/// <summary>
	/// The trajectory and target cases re-activate even when already active. The custom case
	/// returns early for a null behaviour or the one already running, so setting activeMovementType
	/// to custom alone activates nothing. The default case reactivates whatever is current. When
	/// activation happens within three frames of the last ForceUpdate, the behaviour is snapped
	/// rather than smoothed.
	/// </summary>
	public void ActivateBehaviour(CameraMovementTypes cameraMovementType, AbstractCameraBehaviour cameraBehaviour = null)
	{
		switch (cameraMovementType)
		{
            case CameraMovementTypes.trajectory:
				DeactivateAllModes();
                _activeBehavior = cameraTrajectoryFollow;
                break;
            case CameraMovementTypes.target:
				DeactivateAllModes();
				_activeBehavior = cameraObjectFollow;
				break;
            case CameraMovementTypes.custom:
                if (cameraBehaviour == null || _activeBehavior == cameraBehaviour)
                    return;
				DeactivateAllModes();
                _activeBehavior = cameraBehaviour;
                break;
            default:
                break;
        }
        _activeBehavior.cameraController = this;
        _activeBehavior.Activate();
        if (Time.frameCount - forceUpdateFrame < 3)
            _activeBehavior.ForceUpdate();
    }

    public void ActivateCustomBehaviour(AbstractCameraBehaviour cameraBehaviour)
    {
        ActivateBehaviour(CameraMovementTypes.custom, cameraBehaviour);
    }

    public void ActivateDefaultBehaviour()
    {
        // When the type changes, the setter activates it; the explicit call after that re-runs
        // activation either way.
        activeMovementType = _defaultMovementType;
        ActivateBehaviour(activeMovementType);
    }

    void OnDestroy()
    {
		// Each tween is destroyed once and cleared, so later calls skip it.
		if (circleTransitionTween != null)
		{
			circleTransitionTween.Destroy();
			circleTransitionTween = null;
		}
		if (cinematicTransitionTween != null)
		{
			cinematicTransitionTween.Destroy();
			cinematicTransitionTween = null;
		}
		if (barkEffectTween != null)
		{
			barkEffectTween.Destroy();
			barkEffectTween = null;
		}
		if (blurTransitionTween != null)
		{
			blurTransitionTween.Destroy();
			blurTransitionTween = null;
		}
	}

    /// <summary>
    /// Needs _instance to be set. Recording the frame makes behaviours activated in the next two
    /// frames snap as well.
    /// </summary>
    public static void ForceUpdate()
    {
        if (_instance.activeBehavior != null)
            _instance.activeBehavior.ForceUpdate();
        _instance.forceUpdateFrame = Time.frameCount;
    }

    /// <summary>
    /// Computes 3t² − 2t³. It maps 0, 0.5 and 1 to themselves with zero slope at both ends; t =
    /// 0.25 gives 0.15625.
    /// </summary>
    protected static float SmoothStep(float t)
    {
        return t * t * (3f - 2f * t);
    }
    
    /// <summary>
    /// Computes 6t⁵ − 15t⁴ + 10t³, which also has zero second derivative at both ends; t = 0.5
    /// gives 0.5.
    /// </summary>
    protected static float SmootherStep(float t)
    {
        return t * t * t * (t * (6f * t - 15f) + 10f);
    }

    /// <summary>
    /// With transitionIn, the radius shrinks from one that covers the screen down to 0 around the
    /// target, and the mask stays on afterwards. Without it, the radius grows from 0 and the mask
    /// is switched off at the end.
    /// </summary>
    public static void ShowTransition(bool transitionIn, float duration, Transform target = null, Action onComplete = null, TransitionType transitionType = TransitionType.DEFAULT)
    {
        BlackCam.visible = false;
        instance.circleTransitionTween.Stop();
        instance.circleTransitionTween.duration = duration;

	    switch (transitionType)
	    {
		    case TransitionType.DEFAULT:
			    // The chosen curve's keys are copied into the tween's easing rather than sharing
			    // the curve object.
			    instance.circleTransitionTween.easing.keys = (Keyframe[])instance.transitionCurve.keys.Clone();
			    break;
		    case TransitionType.DEATH:
			    instance.circleTransitionTween.easing.keys = (Keyframe[])instance.deathTransitionCurve.keys.Clone();
			    break;
	    }

        // The mask object is created once and reused by later transitions.
        if (instance.circleMaskController == null)
        {
            GameObject maskObject = new GameObject("Circle Mask");
            instance.circleMaskController = maskObject.AddComponent<CircleMaskController>();
        }

        CircleMaskController maskController = instance.circleMaskController;
        maskController.gameObject.SetActive(!transitionIn);
        maskController.target = target;
        maskController.camera = instance.deformViewController.overlayCamera;
        maskController.Init();
        // A closing transition starts from the covering radius so the first mesh matches the open
        // state.
        if (transitionIn)
        {
            maskController.UpdateRect();
            maskController.radius = longestDistance(maskController.center, maskController.worldRect);
        }

        maskController.UpdateMesh();
        instance.circleTransitionTween.OnUpdate = (tween) =>
        {
            maskController.gameObject.SetActive(true);
            float time = Mathf.Clamp01(tween.easingProgress);
            if (!transitionIn)
                time = 1 - time;

            maskController.UpdateRect();
            // The radius is recomputed on every update, so a moving target or a changed view is
            // still fully covered at the start of the lerp.
            float radius = longestDistance(maskController.center, maskController.worldRect);
            maskController.radius = Mathf.Lerp(radius, 0, SmoothStep(time));
            maskController.UpdateMesh();
        };
        instance.circleTransitionTween.OnComplete = (tween) =>
        {
            maskController.gameObject.SetActive(transitionIn);
            
            if (onComplete != null)
                onComplete();
        };

        instance.circleTransitionTween.Play();
    }

    /// <summary>
    /// With visible true, progress goes 0→1 and the bars stay active. With false it goes 1→0 and
    /// they are hidden at the end. This uses normalizedProgress, so the tween's easing curve has no
    /// effect and SmoothStep alone shapes the motion.
    /// </summary>
    public static void ShowCinematic(bool visible, float duration = 0.5f, Action onComplete = null)
    {
        instance.cinematicTransitionTween.Stop();
		instance.cinematicTransitionTween.duration = duration;

		if (instance.cinemaMaskController == null)
		{
            GameObject maskObject = new GameObject("Cinema Mask");
			instance.cinemaMaskController = maskObject.AddComponent<CinemaMaskController>();
		}
		
        CinemaMaskController maskController = instance.cinemaMaskController;
        maskController.gameObject.SetActive(!visible);
        maskController.camera = instance.deformViewController.overlayCamera;
        maskController.Init();
        maskController.UpdateRect();
		if (visible)
			maskController.progress = 0;
        else
			maskController.progress = 1;
        maskController.UpdateMesh();

        instance.cinematicTransitionTween.OnUpdate = (tween) =>
        {
            maskController.gameObject.SetActive(true);
            float time = Mathf.Clamp01(tween.normalizedProgress);
            if (visible)
                time = 1 - time;

            maskController.UpdateRect();
            maskController.progress = Mathf.Lerp(1, 0, SmoothStep(time));
            maskController.UpdateMesh();
        };
        instance.cinematicTransitionTween.OnComplete = (tween) =>
        {
            maskController.gameObject.SetActive(visible);
            
            if (onComplete != null)
                onComplete();
        };

        instance.cinematicTransitionTween.Play();
    }

    public static void BarkEffect(float duration, AnimationCurve animationCurve, Action onComplete = null, Transform barkTarget = null)
    {
        // Calls made while a bark is playing are dropped, including their animation and callback.
        if (instance.barkEffectTween.isPlaying)
            return;
        instance.character.caldazaAnimationController.Bark(barkTarget);
                
        instance.deformViewController.enabled = true;
        instance.barkEffectTween.Stop();
        instance.barkEffectTween.duration = duration;
        // The caller's curve object is assigned as-is. The OnUpdate set in Awake turns its
        // progress into deform progress.
        instance.barkEffectTween.easing = animationCurve;
        instance.barkEffectTween.OnComplete = (tween) =>
        {
            if (onComplete != null)
                onComplete();
        };
        
        instance.barkEffectTween.Play();
    }

    public static void BlurEffect(bool blurred, float duration = 0, Action onComplete = null)
    {
        // When postprocessing is off, nothing happens, and onComplete is not called either.
        if (!QualitySettingsManager.postprocess)
            return;

        instance.deformViewController.enabled = true;

        // A zero duration sets the radius at once and calls onComplete synchronously. Otherwise
        // the radius moves linearly between 0 and 1.
        if (duration != 0)
        {
            instance.blurTransitionTween.Stop();
            instance.blurTransitionTween.duration = duration;
            instance.blurTransitionTween.OnUpdate = (tween) =>
            {
                if (blurred)
                    instance.deformViewController.blurRadius = Mathf.Clamp01(tween.normalizedProgress);
                else
                    instance.deformViewController.blurRadius = Mathf.Clamp01(1 - tween.normalizedProgress);
            };
            instance.blurTransitionTween.OnComplete = (tween) =>
            {
                if (onComplete != null)
                    onComplete();
            };

            instance.blurTransitionTween.Play();
        }
        else
        {
            if (blurred)
                instance.deformViewController.blurRadius = 1;
            else
                instance.deformViewController.blurRadius = 0;

            if (onComplete != null)
                onComplete();
        }
    }
    
    /// <summary>
    /// Takes the largest of the four squared corner distances and applies a single square root. For
    /// a point at (0,0) and a 4×3 rect at the origin, the corners give 0, 5, 3 and 4, so the result
    /// is 5.
    /// </summary>
    protected static float longestDistance (Vector2 point, Rect rectangle) 
	{
		float v1 = Vector2.SqrMagnitude(point - new Vector2(rectangle.xMin, rectangle.yMin));
		float v2 = Vector2.SqrMagnitude(point - new Vector2(rectangle.xMax, rectangle.yMax));
		float v3 = Vector2.SqrMagnitude(point - new Vector2(rectangle.xMin, rectangle.yMax));
		float v4 = Vector2.SqrMagnitude(point - new Vector2(rectangle.xMax, rectangle.yMin));

		return Mathf.Sqrt(Mathf.Max(Mathf.Max(Mathf.Max(v1, v2), v3), v4));
    }
	}
