/*
 * A dial turned by pointer drags. Drag events only record screen positions and which pointer owns
 * the dial. Update turns those positions into an angular velocity, adds it to _directionAngle,
 * clamps the result to the limits and applies it as z rotation. After release, FixedUpdate decays
 * the velocity and can pull toward snap steps, while Update keeps integrating until the motion
 * dies out. RotateTo and SetProgress move the angle through a tween instead. Short taps play a
 * wobble on graphics, and events report angle, progress, speed and limit hits.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

[SelectionBase]
public class RotateWithFinger : UIBehaviour, 
                                IPointerDownHandler, 
                                IDragHandler, IPointerUpHandler,
                                IEndDragHandler, IEventSystemHandler, 
                                IBeginDragHandler
{
    // Constants
    private const float PI2 = Mathf.PI * 2;
    private const float PI = Mathf.PI;
    private const float PI05 = Mathf.PI / 2;
    private const float PI025 = Mathf.PI / 4;

    public bool snap; // snap to a direction if velocity is slow
    /// <summary>
    /// Snap step in degrees; snapping runs only when snap is on and this is above 0.
    /// </summary>
    public float snapAngle = 45.0f;
    /// <summary>
    /// Fraction of the offset from the nearest snap step taken off the velocity each physics step.
    /// </summary>
    public float snapDampening = 0.9f;

    /// <summary>
    /// Velocity caps in degrees per second: this one applies while a pointer holds the dial, the
    /// next during free spin after release.
    /// </summary>
    public float rotationHoldingSpeed = 200;
    public float rotationSpeed = 300;

    // The current angle and direction of our rotation
    [UnityEngine.Serialization.FormerlySerializedAs("rotation")]
    public float _rotation;

    // The deceleration rate of the scroll rect. The lower this is the faster the rotate will stop.
    [SerializeField]
    private float m_DecelerationRate = 0.135f; 

    [System.Serializable]
    public class AngleReachedEvent : UnityEngine.Events.UnityEvent<float> { 	}

    /// <summary>
    /// When false, drags neither start nor update and taps do not wobble, but a drag already under
    /// way can still end.
    /// </summary>
    public bool moveable = true;
    public float tapEffectStrength = 10;

    //
    // Limits
    //
    public bool limitMinAngle;
    /// <summary>
    /// Both limits are offsets from initialAngle, in the same space as _rotation.
    /// </summary>
    public float minAngle;
    public bool limitMaxAngle;
    public float maxAngle;

    public Transform graphics;
    protected float graphicsStartRotation;
    private bool pointerWasDown;
    private Vector2 pointerDownPosition;
    public bool invokeAngleChangedOnStart = true;

    [UnityEngine.Serialization.FormerlySerializedAs("onAngleChanged")]
    [UnityEngine.SerializeField]
    protected AngleReachedEvent m_onAngleChanged = new AngleReachedEvent();

    public AngleReachedEvent onAngleChanged { get { return m_onAngleChanged; } set { m_onAngleChanged = value; } }

    [UnityEngine.Serialization.FormerlySerializedAs("onProgresssChanged")]
    [UnityEngine.SerializeField]
    protected AngleReachedEvent m_onProgressChanged = new AngleReachedEvent();

    public AngleReachedEvent onProgresssChanged { get { return m_onProgressChanged; } set { m_onProgressChanged = value; } }

    [UnityEngine.Serialization.FormerlySerializedAs("onSpeedChanged")]
    [UnityEngine.SerializeField]
    protected AngleReachedEvent m_onSpeedChanged = new AngleReachedEvent();

    public AngleReachedEvent onSpeedChanged { get { return m_onSpeedChanged; } set { m_onSpeedChanged = value; } }

    [UnityEngine.Serialization.FormerlySerializedAs("minAngleReached")]
    [UnityEngine.SerializeField]
    protected AngleReachedEvent m_minAngleReached = new AngleReachedEvent();

    public AngleReachedEvent minAngleReached { get { return m_minAngleReached; } set { m_minAngleReached = value; } }

    [UnityEngine.Serialization.FormerlySerializedAs("maxAngleReached")]
    [UnityEngine.SerializeField]
    protected AngleReachedEvent m_maxAngleReached = new AngleReachedEvent();

    public AngleReachedEvent maxAngleReached { get { return m_maxAngleReached; } set { m_maxAngleReached = value; } }

    /// <summary>
    /// These let each limit event fire once per arrival and re-arm as soon as the rotation leaves
    /// the limit.
    /// </summary>
    bool blockMinTrigger;
    bool blockMaxTrigger;

    /// <summary>
    /// Moves _directionAngle through OnTweenUpdate during RotateTo.
    /// </summary>
    TinyTween tweener;

    // PRIVATE VARIABLES
    protected int pointerId = int.MinValue;
    protected Camera targetCamera;
    protected float rotateFromAngle;
    protected float rotateToAngle;

    public float decelerationRate
    {
        get { return m_DecelerationRate; }
        set { m_DecelerationRate = value; }
    }

    Vector2 fingerDownPos;
    Vector2 fingerMovePos;

    /// <summary>
    /// The z rotation found in Awake; subtracting it from _directionAngle gives _rotation.
    /// </summary>
    protected float initialAngle;

    /// <summary>
    /// Accumulated angle including initialAngle; input, momentum, snapping and tweens all act on
    /// this value.
    /// </summary>
    protected float _directionAngle;
    public float directionAngle { get { return _directionAngle; } }

    /// <summary>
    /// Degrees per second; its sign gives the turning direction.
    /// </summary>
    float _velocity;
    public float velocity { get { return _velocity; } set { _velocity = value; } }

    /// <summary>
    /// Unit vectors from the dial centre toward the finger, this frame and last; the angle between
    /// them gives the turn per frame.
    /// </summary>
    Vector2 directionNormalized;
    Vector2 directionNormalizedLast;

    public void Moveable(bool value)
    {
        moveable = value;
    }

    protected override void Awake()
    {
        base.Awake();
        tweener = new TinyTween(1.0f, null, TinyTween.WrapMode.ONCE, null, OnTweenUpdate);
        tweener.target = this;
        tweener.Stop();

        // Save the initial angle
        initialAngle = transform.eulerAngles.z;

        // initialAngle is read before the next line overwrites the transform with _rotation, so a
        // starting z of 30 with _rotation 0 gives _directionAngle 30 and a transform at 0.
        _directionAngle = _rotation + initialAngle;
        transform.rotation = Quaternion.Euler(0, 0, _rotation);
    }

    void Start()
    {
        if (invokeAngleChangedOnStart)
        {
            m_onAngleChanged.Invoke(_rotation);
            // Progress maps the range onto 0 to 1: minAngle 0, maxAngle 180 and _rotation 45 give
            // 0.25.
            m_onProgressChanged.Invoke((_rotation - minAngle) / (maxAngle - minAngle));
        }
    }

    void OnTweenUpdate(TinyTween tweener)
    {
        // Linear blend by the eased progress: going from 10 to 90, progress 0.5 gives 50.
        _directionAngle = rotateFromAngle + (tweener.easingProgress * (rotateToAngle - rotateFromAngle));
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        targetCamera = Camera.main;
        pointerId = int.MinValue;
        _velocity = 0;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        pointerId = int.MinValue;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (tweener != null)
        {
            tweener.Destroy();
            tweener = null;
        }
    }

    public virtual void SetMinAngle(float angle) // from 0 to 360 (degrees)
    {
        minAngle = angle;
    }

    public virtual void SetMaxAngle(float angle) // from 0 to 360 (degrees)
    {
        maxAngle = angle;
    }

    /// <summary>
    /// Runs only while no pointer holds the dial. Each physics step multiplies velocity by the
    /// deceleration rate, so with 0.135 a speed of 100 drops to 13.5, then about 1.8, and Update
    /// zeroes it once it falls under 0.1.
    /// </summary>
    protected virtual void FixedUpdate()
    {
        if (pointerId == int.MinValue)
        {
            // decelerate the velocity
            _velocity *= m_DecelerationRate;

            // make it snap if it's too slow
            if (snap && snapAngle > 0)
            {
                // This snaps toward the nearest snap step. For example, 100 with a step of 45 pulls
                // toward 90, and 80 toward 90 too.
                float nearestRotation = Mathf.Round(_directionAngle / snapAngle) * snapAngle;
                // Steps are measured on _directionAngle, so they include initialAngle. With 100
                // against a nearest step of 90 and dampening 0.9, velocity loses 9 each step,
                // which pulls the angle back toward 90.
                _velocity -= (_directionAngle - nearestRotation) * snapDampening;
            }
        }
    }

    protected virtual void Update()
    {
        float deltaTime = Time.deltaTime;

        // A new angle of rotation
        if (pointerId != int.MinValue && moveable)
        {
            // In cursor mode, speed follows how far the pointer has moved sideways in world space
            // since the press: 0.5 units to the right gives -50, turning the dial the other way at
            // 50 degrees per second while held.
            if (PlayerCursor.active)
            {
                var downPos = (Vector2)CameraRaycast.ScreenToWorld(targetCamera, fingerDownPos, transform);
                var newPos = (Vector2)CameraRaycast.ScreenToWorld(targetCamera, fingerMovePos, transform);

                _velocity = -(newPos.x - downPos.x) * 100.0f;
                _directionAngle += Mathf.Clamp(_velocity, -rotationHoldingSpeed, rotationHoldingSpeed) * Time.deltaTime;
            }
            else
            {
                var newPos = (Vector2)(CameraRaycast.ScreenToWorld(targetCamera, fingerMovePos, transform) - transform.position);
                float magnitude = newPos.magnitude;
                directionNormalized = Vector2.zero;
                if (magnitude != 0)
                {
                    directionNormalized.x = newPos.x / magnitude;
                    directionNormalized.y = newPos.y / magnitude;
                }

                // Turn between the last and current finger direction, in degrees, divided by frame
                // time: a 3 degree turn in 0.02 seconds is 150 per second, which under the cap
                // adds back exactly 3 degrees.
                _velocity = (Maths.AngleDifference(Mathf.Atan2(directionNormalizedLast.y, directionNormalizedLast.x),
                                                   Mathf.Atan2(directionNormalized.y, directionNormalized.x)) * Mathf.Rad2Deg) / Time.deltaTime;

                _directionAngle += Mathf.Clamp(_velocity, -rotationHoldingSpeed, rotationHoldingSpeed) * Time.deltaTime;

                directionNormalizedLast = directionNormalized;
            }

            // Clamping during the drag keeps the stored angle inside the limits, not just the
            // displayed rotation.
            if (limitMinAngle && _directionAngle < minAngle + initialAngle)
            {
                _directionAngle = minAngle + initialAngle;
            }

            if (limitMaxAngle && _directionAngle > maxAngle + initialAngle)
            {
                _directionAngle = maxAngle + initialAngle;
            }
        }
        else if (Mathf.Abs(_velocity) < 0.1f)
        {
            // After release, residual speed under 0.1 is dropped so the dial comes to rest instead
            // of creeping.
            _velocity = 0;
        }
        else
        {
            _directionAngle += Mathf.Clamp(_velocity, -rotationSpeed, rotationSpeed) * Time.deltaTime;
        }

        var rotation = -initialAngle + _directionAngle;

        // Angle and progress events fire only when the rotation has changed; the speed event below
        // fires every frame.
        if (rotation != _rotation)
        {
            if (limitMinAngle)
            {
                // Landing exactly on the limit also counts, and zeroing velocity stops any
                // momentum from pressing past it.
                if (rotation <= minAngle)
                {
                    rotation = minAngle;
                    _velocity = 0;
                    if (!blockMinTrigger)
                    {
                        m_minAngleReached.Invoke(rotation);
                        blockMinTrigger = true;
                    }
                }
                else
                {
                    blockMinTrigger = false;
                }
            }

            if (limitMaxAngle)
            {
                if (rotation >= maxAngle)
                {
                    rotation = maxAngle;
                    _velocity = 0;
                    if (!blockMaxTrigger)
                    {
                        m_maxAngleReached.Invoke(rotation);
                        blockMaxTrigger = true;
                    }
                }
                else
                {
                    blockMaxTrigger = false;
                }
            }

            _rotation = rotation;

            m_onAngleChanged.Invoke(rotation);
            m_onProgressChanged.Invoke((rotation - minAngle) / (maxAngle - minAngle));
        }

        m_onSpeedChanged.Invoke(_velocity);
        transform.rotation = Quaternion.Euler(0, 0, _rotation);
    }

    // HANDLING POINTER EVENTS
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Only a left-button drag can take the dial, and only when no other pointer already holds
        // it.
        if (!IsActive() || !moveable || eventData.button != PointerEventData.InputButton.Left || pointerId != int.MinValue)
        {
            return;
        }

        pointerId = eventData.pointerId;
        fingerMovePos = fingerDownPos = eventData.position;

        // Seeds last frame's direction so the first Update measures the turn from where the drag
        // began, not from a zero vector.
        directionNormalizedLast = (Vector2)(CameraRaycast.ScreenToWorld(targetCamera, eventData.position, transform) - transform.position).normalized;
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        if (!IsActive() || !moveable || eventData.button != PointerEventData.InputButton.Left || pointerId != eventData.pointerId)
        {
            return;
        }
        
        fingerMovePos = eventData.position;
    }
    
    public void OnEndDrag(PointerEventData eventData)
    {
        // Not checking moveable: a drag that began while moveable must still release the dial.
        if (!IsActive() || eventData.button != PointerEventData.InputButton.Left || pointerId != eventData.pointerId)
        {
            return;
        }

        // Clamps once more on release so momentum starts from inside the limits.
        if (limitMinAngle && _directionAngle < minAngle + initialAngle)
        {
            _directionAngle = minAngle + initialAngle;
        }

        if (limitMaxAngle && _directionAngle > maxAngle + initialAngle)
        {
            _directionAngle = maxAngle + initialAngle;
        }

        pointerId = int.MinValue;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        pointerWasDown = true;
        // Uses the camera that received the press to get a world position for the tap check.
        pointerDownPosition = (Vector2)eventData.pressEventCamera.ScreenToWorldPoint(eventData.position);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // We must just activate click effect if the touch is in a short tap
        // Getting the world point position
        if (!pointerWasDown || !moveable)
        {
            return;
        }

        var currentPosition = (Vector2)eventData.pressEventCamera.ScreenToWorldPoint(eventData.position);

        // if the tap is too long:
        if (Vector2.Distance(pointerDownPosition, currentPosition) > 0.1f)
        {
            // Moves of more than 0.1 world units count as drags, not taps.
            return;
        }

        // Animate click
        if (graphics != null)
        {
            // Stopping and restoring the saved start rotation first keeps a new tap from reading a
            // mid-wobble angle as its start.
            StopCoroutine("ClickCoroutine");
            graphics.localRotation = Quaternion.Euler(0, 0, graphicsStartRotation);
            StartCoroutine("ClickCoroutine");
        }
    }

    IEnumerator ClickCoroutine()
    {
        float duration = 0.5f;
        float counter = 0;
        graphicsStartRotation = graphics.localRotation.eulerAngles.z;

        while(counter <= duration)
        {
            var percentage = counter / duration;
            // A sine over percentage times 4 pi gives two full swings in 0.5 seconds; at
            // percentage 0.125 it peaks at plus tapEffectStrength.
            var r = graphicsStartRotation + tapEffectStrength * Mathf.Sin(percentage * PI * 4);
            graphics.localRotation = Quaternion.Euler(0, 0, r);

            yield return new WaitForEndOfFrame();
            counter += Time.deltaTime;
        }

        graphics.localRotation = Quaternion.Euler(0, 0, graphicsStartRotation);
    }

    public void RotateTo(float angle)
    {
        // The target is in _rotation space and is converted to direction space here; zeroing
        // velocity keeps momentum from fighting the tween.
        _velocity = 0;
        rotateFromAngle = _directionAngle;
        rotateToAngle = angle + initialAngle;
        tweener.Play();
    }

    public void SetProgress(float progress)
    {
        // Spreads progress from 0 to 1 across the limits: minAngle 0, maxAngle 180 and progress
        // 0.5 rotate to 90.
        RotateTo(minAngle + (maxAngle - minAngle) * progress);
    }
}
