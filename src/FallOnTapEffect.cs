/*
 * Makes an object drop once when tapped. A left-button press on an active, tapable instance fires
 * onClick and casts a ray along gravity; on a hit, it tweens the object to the hit point while
 * rotating it. When the tween completes, the component disables itself, and because falling is
 * never cleared, later taps are ignored.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

[RequireComponent(typeof(Collider2D))]
[SelectionBase]
public class FallOnTapEffect : UIBehaviour, IPointerDownHandler
{
    [System.Serializable]
    public class TouchEvent : UnityEvent<PointerEventData>
    {
    }

    public LayerMask raycastMask;
    public float rotation = 0;
    public AnimationCurve easing = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public float speed = 5f;
    public bool tapable = true;

    [FormerlySerializedAs("onClick")]
    [SerializeField]
    private TouchEvent m_OnClick = new TouchEvent();

    private TinyTween tween;
    private float startRotation;
    private Vector3 startPosition;
    private Vector3 endPosition;
    private bool falling;

    public TouchEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

    protected override void Awake()
    {
        base.Awake();
        falling = false;
        // Built with a duration of 1 and then stopped; OnPointerDown sets the real duration before
        // calling Play.
        tween = new TinyTween(1, easing, TinyTween.WrapMode.ONCE, null, OnTweenUpdate, OnTweenComplete);
        tween.target = this;
        tween.Stop();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    private void OnTweenUpdate(TinyTween tween)
    {
        // Position moves from the start to the hit point in step with easingProgress, and the z
        // rotation advances by the same fraction of rotation degrees.
        transform.position = startPosition + (endPosition - startPosition) * tween.easingProgress;
        transform.rotation = Quaternion.Euler(0, 0, startRotation + rotation * tween.easingProgress);
    }

    private void OnTweenComplete(TinyTween tween)
    {
        this.enabled = false;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!IsActive() || !tapable || eventData.button != PointerEventData.InputButton.Left)
        {
            return;
        }

        if (falling) { return; }

        // Fires before the raycast, so listeners hear the tap even when nothing lies below.
        m_OnClick.Invoke(eventData);

        RaycastHit2D hit = Physics2D.Raycast(transform.position, Physics2D.gravity, 10, raycastMask);

        if (hit)
        {
            startPosition = transform.position;
            startRotation = transform.eulerAngles.z;
            endPosition = new Vector3(hit.point.x, hit.point.y, startPosition.z);
            // The duration gives a constant speed: a hit 2 units away at speed 5 takes 0.4
            // seconds.
            tween.duration = hit.distance / speed;
            tween.Play();
            falling = true;
        }
    }

    protected override void OnDestroy()
    {
        if (tween != null)
        {
            tween.Destroy();
            tween = null;
        }
        base.OnDestroy();
    }
}
