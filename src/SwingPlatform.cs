/*
 * Swings a OneWayPlatform as a pendulum around jointTransform, at the distance from the joint
 * measured in Awake. The swing angle is held in radians and starts at -π/2, straight below the
 * joint. While a left-button pointer holds the platform, Update sums how far the touch has turned
 * around the joint, and FixedUpdate steers the angle toward its value at touch-down plus that
 * turn. Otherwise, standing characters' horizontal input, a gravity term and rigidbody drag drive
 * the angular velocity. Each fixed step then applies the optional limits, places the platform on
 * the circle, optionally turns it toward the joint, raises a one-time event after a full turn and
 * runs the base step.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

public class SwingPlatform : OneWayPlatform, IPointerDownHandler, IDragHandler, IPointerUpHandler{
    public Transform jointTransform;
    private Vector2 jointOrigin;

    private Vector2 worldTouchPosition;
    private Vector2 worldTouchDifference;
    private Vector2 screenTocuhPosition;
    private Vector2 platformPosition;
    private Vector2 direction;
    private Vector2 normalized;
    private float distance;


    // Rotation
    [Header("Rotation")]
    public bool rotate = false;
    private float originTouchRotation;
    private float currentTouchRotation;
    private float startRotation;
    private float fingerRotationVelocity;
    private float lastTouchRotation;
    private float touchAngleDifference;
    private float _swingRotation;
    /// <summary>
    /// Degrees added to the joint-facing rotation; with -90, a platform hanging straight below the
    /// joint faces 90 - 90 = 0, level.
    /// </summary>
    public float angle = -90;
    // * / Rotation

    // Limit angles
    [Header("Limit Angles")]
    public bool limitAngle;
    /// <summary>
    /// Limits are in degrees and are converted to radians each step before clamping the swing
    /// angle.
    /// </summary>
    public float minAngle = 0f;
    public float maxAngle = 360f;
    [Header("Forces")]
    public float walkForce = 5;
    public float touchForce = 5;
    private float minAngleRad;
    private float maxAngleAngleRad;
    // * / Limit angles


    protected Vector2 originPosition;
    protected float jointRadius;
    protected float angularVelocity;
    protected float angularAcceleration;
    private float _gravityMagnitude;
    private bool triggered360;
    private Vector2 destinationPosition;
    public bool moveable = true;


    /// <summary>
    /// Occurs when [on trigger360].
    /// </summary>
    [FormerlySerializedAs("onTrigger360")]
    [SerializeField]
    protected TriggerEvent m_onTrigger360 = new TriggerEvent();
    /// <summary>
    /// Class TriggerEvent.
    /// </summary>
    [System.Serializable]
    public class TriggerEvent : UnityEngine.Events.UnityEvent
    {}
    
	public float swingRotation{
		get {return _swingRotation;}
	}

    /// <summary>
	/// Occurs when [on trigger360].
	/// </summary>
    public TriggerEvent onTrigger360
    {
        get
        {
            return m_onTrigger360;
        }
        set
        {
            m_onTrigger360 = value;
        }
    }
    

    private int pointerId = int.MinValue;

    protected override void Awake() {
        base.Awake();

        // save origin position
        originPosition = position;

        // calculate joint radius
        jointRadius = Vector2.Distance(jointTransform.position, originPosition);

        // save gravity magnitude
        _gravityMagnitude = Physics2D.gravity.magnitude;

        // set angular velocity and acceleration
        angularVelocity = angularAcceleration = 0f;


        // Start hanging straight below the joint
        _swingRotation = -Mathf.PI / 2f;


    }

    protected override void OnEnable()
    {
        base.OnEnable();

        pointerId = int.MinValue;
        // Gravity magnitude is reread on enable and on touch so later changes to Physics2D.gravity
        // are picked up.
        _gravityMagnitude = Physics2D.gravity.magnitude;
    }

    protected override void OnDisable()
    {
        base.OnDisable(); 
        
        pointerId = int.MinValue;
    }

    bool IsActive()
    {
        return enabled && gameObject.activeInHierarchy;
    }


    public void OnPointerDown(PointerEventData eventData)
    {
        if (!IsActive() || !moveable || eventData.button != PointerEventData.InputButton.Left || pointerId != int.MinValue)
        {
            return;
        }

        pointerId = eventData.pointerId;
        screenTocuhPosition = eventData.position;

        // The drag target is relative to the swing angle at touch-down, so grabbing does not snap
        // the platform.
        startRotation = _swingRotation;

        worldTouchPosition = (Vector2)Touch2DRaycaster.ScreenToWorld(screenTocuhPosition, transform);
        worldTouchDifference = worldTouchPosition - jointOrigin;
        originTouchRotation = Mathf.Atan2(worldTouchDifference.y, worldTouchDifference.x);
        // Both arguments are the same angle, so this starts the touch rotation at the touch-down
        // direction.
        lastTouchRotation = currentTouchRotation = Maths.AngleDifference(originTouchRotation, Mathf.Atan2(worldTouchDifference.y, worldTouchDifference.x));
        touchAngleDifference = 0f;
        angularVelocity = 0f;
        _gravityMagnitude = Physics2D.gravity.magnitude;
    }


    public void OnDrag(PointerEventData eventData)
    {
        if (!IsActive() || !moveable || eventData.button != PointerEventData.InputButton.Left || pointerId != eventData.pointerId)
        {
            return;
        }

        screenTocuhPosition = eventData.position;

    }


    public void OnPointerUp(PointerEventData eventData)
    {
        // moveable is not checked here, so a drag that began while moveable can still be released
        // after it is turned off.
        if (!IsActive() || eventData.button != PointerEventData.InputButton.Left || pointerId != eventData.pointerId)
        {
            return;
        }

        pointerId = int.MinValue;
        screenTocuhPosition = eventData.position;
    }

    void Update()
    {
        if (pointerId != int.MinValue)
        {
            jointOrigin = jointTransform.position;

            worldTouchPosition = (Vector2)Touch2DRaycaster.ScreenToWorld(screenTocuhPosition, transform);
            worldTouchDifference = worldTouchPosition - jointOrigin;

            // accumulate touch rotation difference -- only applies when touching the platform
            currentTouchRotation = Maths.AngleDifference(originTouchRotation, Mathf.Atan2(worldTouchDifference.y, worldTouchDifference.x));
            // Per-frame changes are summed, which lets the accumulated turn grow past a single
            // revolution.
            touchAngleDifference -= Maths.AngleDifference(currentTouchRotation, lastTouchRotation);

            lastTouchRotation = currentTouchRotation;
        }

    }


    protected override void FixedUpdate()
    {


        jointOrigin = jointTransform.position;
        float dt = Time.fixedDeltaTime;

        if (pointerId != int.MinValue)
        {
            // The angle is pulled toward the target in proportion to the gap. With a target 0.5
            // rad ahead and touchForce 5, the velocity is 2.5 rad/s, so a 0.02 s step turns 0.05
            // rad.
            angularVelocity = (startRotation + touchAngleDifference - _swingRotation) * touchForce;

            _swingRotation = _swingRotation + angularVelocity * dt;

            angularAcceleration = 0;
        }
        else
        {
            for (int i = 0; i < characters.Count; i++)
            {
                CALDAZACharacterController character = characters[i];

                if (character == null)
                {
                    continue;
                }

                // Each character adds its input times -walkForce every step, so positive x input
                // lowers the angle.
                angularVelocity += character.inputVelocity.x * -walkForce;
            }

            // calculate new angular acceleration
            Vector2 gravityForce = Physics2D.gravity * _masterRigidBody.gravityScale;
            // Restoring term of a pendulum: with gravity straight down, its angle is -π/2, so
            // hanging at -π/2 gives sin(0) = 0, and swinging 0.1 rad past gives sin(-0.1), pushing
            // back. It is added once per step without dt.
            angularAcceleration = _gravityMagnitude * _masterRigidBody.mass / jointRadius * Mathf.Sin(
                    Mathf.Atan2(gravityForce.y, gravityForce.x) - _swingRotation
                );

            // update angular velocity
            angularVelocity += angularAcceleration;

            // Rigidbody drag acts as per-step damping: drag 0.05 keeps 95% of the angular velocity
            // each step.
            angularVelocity = angularVelocity * (1f - _masterRigidBody.drag);

            // update angle of rotation
            _swingRotation += angularVelocity * dt;
        }





        if (limitAngle)
        {
            minAngleRad = minAngle * Mathf.Deg2Rad;
            maxAngleAngleRad = maxAngle * Mathf.Deg2Rad;

            // if outside of bounds, zero angular velocity
            if (_swingRotation < minAngleRad || _swingRotation > maxAngleAngleRad)
            {
                // Hitting a limit stops the swing instead of bouncing it.
                angularVelocity = 0;
            }

            _swingRotation = Mathf.Clamp(_swingRotation, minAngleRad, maxAngleAngleRad);
        }


        // Polar placement around the joint: at -π/2 the platform sits jointRadius straight below.
        Vector2 newPosition = jointOrigin + new Vector2(Mathf.Cos(_swingRotation) * jointRadius, Mathf.Sin(_swingRotation) * jointRadius);

        position = newPosition;

        if (rotate)
        {
            Vector2 swingDirection = jointOrigin - newPosition;
            rotation = Mathf.Atan2(swingDirection.y, swingDirection.x) * Mathf.Rad2Deg + angle;

        }


        // 270° and -450° are one full turn either way from the starting -π/2. triggered360 is only
        // ever set to true, so the event fires at most once.
        if (_swingRotation > 270 * Mathf.Deg2Rad
            || _swingRotation < -450 * Mathf.Deg2Rad)
        {
            if (!triggered360)
            {
                triggered360 = true;
                m_onTrigger360.Invoke();
            }
        }
        
        // Runs after this step's position and rotation are set.
        base.FixedUpdate();
    }
}
