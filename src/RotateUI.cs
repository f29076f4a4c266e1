/*
 * Turns a UI element about z as a dial. A dragged pointer rotates it by the change in the
 * pointer's angle around the element, capped per second. After release it coasts with decaying
 * speed and optional snapping, and with a joystick connected a held horizontal select button
 * tweens it in 45 degree steps. Update alone turns directionAngle into _rotation, clamps it to the
 * optional limits, fires the angle, progress and limit events and sets the transform; the drag
 * handlers only record positions, and a still tap wiggles the graphics child.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Serialization;
using UnityEngine.Events;

[SelectionBase]
public class RotateUI : UIBehaviour,  IPointerDownHandler, IDragHandler, IPointerUpHandler, IEndDragHandler, IBeginDragHandler {
    const float PI2 = 2 * Mathf.PI;
    const float PI = Mathf.PI;
    const float PI05 = 0.5f * Mathf.PI;
    const float PI025 = 0.25f * Mathf.PI;

    public bool snap;
    public float snapAngle = 45;

    public float snapDampening = 0.9f;
    public float rotationHoldingSpeed = 200;

    [FormerlySerializedAs("rotation")]
    public float _rotation = 0.0f;
    public float rotationSpeed = 300.0f;
    [SerializeField]
    private float m_DecelerationRate = 0.135f;

    public bool moveable = true;


    public float tapEffectStrength = 10;

    public bool limitMinAngle = false;
    public float minAngle = 0;
    public bool limitMaxAngle = false;
    public float maxAngle = 360;
    public bool invokeAngleChangedOnStart = true;

    [System.Serializable]
    public class AngleReachedEvent : UnityEvent<float> { }
    [SerializeField, FormerlySerializedAs("onAngleChanged")]
    protected AngleReachedEvent m_onAngleChanged = new AngleReachedEvent();
    public AngleReachedEvent onAngleChanged { get { return m_onAngleChanged; } set { m_onAngleChanged = value; } }

    [SerializeField, FormerlySerializedAs("onProgresssChanged")]
    protected AngleReachedEvent m_onProgressChanged = new AngleReachedEvent();
    public AngleReachedEvent onProgresssChanged { get { return m_onProgressChanged; } set { m_onProgressChanged = value; } }

    [SerializeField, FormerlySerializedAs("minAngleReached")]
    protected AngleReachedEvent m_minAngleReached = new AngleReachedEvent();
    public AngleReachedEvent minAngleReached { get { return m_minAngleReached; } set { m_minAngleReached = value; } }
    [SerializeField, FormerlySerializedAs("maxAngleReached")]
    protected AngleReachedEvent m_maxAngleReached = new AngleReachedEvent();
    public AngleReachedEvent maxAngleReached { get { return m_maxAngleReached; } set { m_maxAngleReached = value; } }

    public void Moveable(bool value) { moveable = value; }
    /// <summary>
    /// int.MinValue means no drag is in progress; any other value is the id of the pointer that
    /// owns it.
    /// </summary>
    protected int pointerId = int.MinValue;

    public Transform graphics;
    protected float graphicsStartRotation = 0;
    private bool pointerWasDown = false;
    private Vector2 pointerDownPosition;
    private bool blockMinTrigger = false;
    private bool blockMaxTrigger = false;
    private TinyTween tweener;
    protected float rotateFromAngle = 0;
    protected float rotateToAngle = 0;
    private Vector2 fingerDownPos;
    private Vector2 fingerMovePos;
    private float initialAngle = 0;
    protected float directionAngle = 0;
    private float velocity;
    private Vector2 directionNormalized;
    private Vector2 directionNormalizedLast;

    public float decelerationRate { get { return m_DecelerationRate; } set { m_DecelerationRate = value; } }

    protected override void Awake() {
        base.Awake();
        // OnTweenUpdate is the tween's callback and only moves directionAngle; Stop leaves the
        // tween idle until RotateTo restarts it.
        tweener = new TinyTween(0.25f, null, TinyTween.WrapMode.ONCE, null, OnTweenUpdate);
        tweener.unscaledTime = true;
        tweener.target = this;
        tweener.Stop();

        initialAngle = transform.eulerAngles.z;
        directionAngle = _rotation + initialAngle;
        transform.rotation = Quaternion.Euler(0, 0, _rotation);
    }

    void Start() {
        if (invokeAngleChangedOnStart) {
            m_onAngleChanged.Invoke(_rotation);
            // Progress runs from 0 at minAngle to 1 at maxAngle; e.g. min 0, max 360 and rotation
            // 90 give 0.25.
            m_onProgressChanged.Invoke((_rotation - minAngle) / (maxAngle - minAngle));
        }
    }

    void OnTweenUpdate(TinyTween tweener) {
        // Eased progress 0 gives rotateFromAngle and 1 gives rotateToAngle; Update then clamps and
        // applies the result.
        directionAngle = rotateFromAngle + tweener.easingProgress * (rotateToAngle - rotateFromAngle);
    }

    protected override void OnEnable() {
        base.OnEnable();
        // Enabling forgets any drag and stops coasting, so the dial doesn't resume an interrupted
        // gesture.
        pointerId = int.MinValue;
        velocity = 0;
    }

    protected override void OnDisable() {
        base.OnDisable();
        pointerId = int.MinValue;
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        if (tweener != null) {
            tweener.Destroy();
            tweener = null;
        }
    }

    public virtual void SetMinAngle(float angle) {
        minAngle = angle;
    }

    public virtual void SetMaxAngle(float angle) {
        maxAngle = angle;
    }

    protected virtual void Update()
    {
        float deltaTime = Time.unscaledDeltaTime;

        // Any connected joystick replaces dragging and coasting. A held button starts another 45
        // degree tween whenever the last one has finished, but only when the target lies strictly
        // inside minAngle and maxAngle, whether or not the limit flags are on.
        if (PlayerInput.Get.controllers.joystickCount > 0) {
            if (!tweener.isPlaying) {
                if (PlayerInput.Get.GetButton(PlayerInput.SelectHorizontal)) {
                    if (_rotation + 45 < maxAngle) {
                        RotateTo(_rotation + 45);
                    }
                } else if (PlayerInput.Get.GetNegativeButton(PlayerInput.SelectHorizontal)) {
                    if (_rotation - 45 > minAngle) {
                        RotateTo(_rotation - 45);
                    }
                }
            }
        } else if (pointerId != int.MinValue && moveable) {
            Vector2 currentMovePos = fingerMovePos;
            float currentMovePosMagnitude = currentMovePos.magnitude;
            directionNormalized = Vector2.zero;
            if (currentMovePosMagnitude != 0) {
                directionNormalized.x = currentMovePos.x / currentMovePosMagnitude;
                directionNormalized.y = currentMovePos.y / currentMovePosMagnitude;
            }
            // Gives the degrees turned since the last frame, taken the short way round. The clamp
            // caps the applied turn at rotationHoldingSpeed degrees per second (e.g. 200 at 60 fps
            // allows about 3.3 per frame), while velocity keeps the unclamped step for release.
            velocity = Maths.AngleDifference(Mathf.Atan2(directionNormalizedLast.y, directionNormalizedLast.x), Mathf.Atan2(directionNormalized.y, directionNormalized.x)) * Mathf.Rad2Deg;
            directionAngle += Mathf.Clamp(velocity, -rotationHoldingSpeed * deltaTime, rotationHoldingSpeed * deltaTime);
            directionNormalizedLast = directionNormalized;
        } else {
            // Velocity is multiplied by decelerationRate per second of elapsed time, independent
            // of frame rate; with 0.135 it falls to 13.5% after one second, and below 0.1 it
            // stops.
            velocity *= Mathf.Pow(m_DecelerationRate, deltaTime);
            if (Mathf.Abs(velocity) < 0.1f) {
                velocity = 0;
            }
            if (snap) {
                if (snapAngle > 0) {
                    float nearestSnapAngle = Mathf.Round(directionAngle / snapAngle) * snapAngle;
                    // Acts as a spring toward the nearest multiple of snapAngle, measured on
                    // directionAngle; e.g. angle 50, snapAngle 45 and dampening 0.9 take 4.5 from
                    // velocity each frame.
                    velocity -= (directionAngle - nearestSnapAngle) * snapDampening;
                }
            }
            directionAngle += velocity * deltaTime;
        }

        // Limits, events and clamping only run when the angle changed, but the transform is
        // rewritten every frame.
        float realAngle = -initialAngle + directionAngle;
        if (realAngle != _rotation) {
            if (limitMinAngle) {
                // Pinning directionAngle and zeroing velocity stops coasting from pushing past the
                // limit; blockMinTrigger makes minAngleReached fire once per arrival and rearm
                // only after the angle moves back inside.
                if (realAngle < minAngle) {
                    realAngle = minAngle;
                    velocity = 0;
                    directionAngle = minAngle + initialAngle;
                    if (!blockMinTrigger) {
                        m_minAngleReached.Invoke(realAngle);
                        blockMinTrigger = true;
                    }
                } else {
                    blockMinTrigger = false;
                }
            }
            if (limitMaxAngle) {
                if (realAngle > maxAngle) {
                    realAngle = maxAngle;
                    velocity = 0;
                    directionAngle = maxAngle + initialAngle;
                    if (!blockMaxTrigger) {
                        m_maxAngleReached.Invoke(realAngle);
                        blockMaxTrigger = true;
                    }
                } else {
                    blockMaxTrigger = false;
                }
            }

            _rotation = realAngle;
            m_onAngleChanged.Invoke(realAngle);
            m_onProgressChanged.Invoke((realAngle - minAngle) / (maxAngle - minAngle));
        }
        transform.rotation = Quaternion.Euler(0, 0, _rotation);
    }

    public void OnBeginDrag(PointerEventData eventData) {
        // Only a left-button drag is taken, and only while no other pointer is dragging. Positions
        // are relative to the element's position, and the last direction is seeded so the first
        // Update turns nothing.
        if (!IsActive() || !moveable || eventData.button != PointerEventData.InputButton.Left || pointerId != int.MinValue) return;
        pointerId = eventData.pointerId;
        fingerDownPos = fingerMovePos = eventData.position - (Vector2)transform.position;
        directionNormalizedLast = (eventData.position - (Vector2)transform.position).normalized;
    }

    public virtual void OnDrag(PointerEventData eventData) {
        if (!IsActive() || !moveable || eventData.button != PointerEventData.InputButton.Left || pointerId != eventData.pointerId) return;
        // Only records the position; Update turns it into rotation once per frame.
        fingerMovePos = eventData.position - (Vector2)transform.position;
    }

    public void OnEndDrag(PointerEventData eventData) {
        // Not checking moveable: a drag that began while moveable must still release the dial.
        if (!IsActive() || eventData.button != PointerEventData.InputButton.Left || pointerId != eventData.pointerId) return;

        // Pulls directionAngle inside the enabled limits before release so coasting starts in
        // range.
        if (limitMinAngle && directionAngle < minAngle + initialAngle) {
            directionAngle = minAngle + initialAngle;
        }

        if (limitMaxAngle && directionAngle > maxAngle + initialAngle) {
            directionAngle = maxAngle + initialAngle;
        }
        pointerId = int.MinValue;
        // Turns the last per-frame step into a release spin in degrees per second; e.g. a final 3
        // degree step coasts at 30.
        velocity *= 10;
    }


    public void OnPointerDown(PointerEventData eventData) {
        pointerWasDown = true;
        pointerDownPosition = eventData.position - (Vector2)transform.position;
    }

    public void OnPointerUp(PointerEventData eventData) {
        if (!pointerWasDown || !moveable) return;
        // More than 0.1 units between press and release counts as a drag, not a tap.
        if (Vector2.Distance(pointerDownPosition, (eventData.position - (Vector2)transform.position)) > 0.1f)
            return;
        if (graphics != null) {
            // The string overloads let StopCoroutine cancel the running wiggle; resetting the
            // rotation first keeps repeated taps from compounding it.
            StopCoroutine("ClickCoroutine");
            graphics.localRotation = Quaternion.Euler(0, 0, graphicsStartRotation);
            StartCoroutine("ClickCoroutine");
        }
    }

    IEnumerator ClickCoroutine() {
        float duration = 0.5f;
        float counter = 0;

        graphicsStartRotation = graphics.localRotation.eulerAngles.z;
        while (counter <= duration) {
            float percentage = counter / duration;

            // Makes two full sine cycles of plus or minus tapEffectStrength degrees over 0.5
            // unscaled seconds, around the angle read at the start.
            float sinusAngle = graphicsStartRotation + tapEffectStrength * Mathf.Sin(percentage * PI * 4);
            graphics.localRotation = Quaternion.Euler(0, 0, sinusAngle);

            yield return new WaitForEndOfFrame();
            counter += Time.unscaledDeltaTime;
        }
        graphics.localRotation = Quaternion.Euler(0, 0, graphicsStartRotation);
    }

    public void RotateTo(float angle) {
        velocity = 0;
        rotateFromAngle = directionAngle;
        // The target is in _rotation terms, so initialAngle is added to match directionAngle;
        // zeroing velocity stops any coasting from fighting the tween.
        rotateToAngle = angle + initialAngle;
        tweener.Restart();
    }

    public void SetProgress(float progress) {
        // e.g. min 0, max 180 and progress 0.5 tween to 90.
        RotateTo(minAngle + (maxAngle - minAngle) * progress);
    }
}
