/*
 * Lets a player drag a cloud-shaped platform. The first pointer pressed on the cloud takes
 * control. Update turns that pointer's movement into a destination clamped to the camera view and
 * to optional movement bounds, and FixedUpdate eases the OneWayPlatform toward it. All pressed
 * pointers are kept in a touch list, so a double tap, a right or middle click, or a two-finger
 * spread splits the cloud through the assigned Crafting, while touching another cloud's collider
 * merges the two. Merge and Split hand the active pointer and the bounds to the resulting clouds,
 * and the trigger flags keep freshly pinch-split pieces from merging until they have separated
 * once.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.Serialization;

[SelectionBase]
public class CloudController : UIBehaviour, ICraftable
{
    //// Backing field for property <see cref="crafting"/>.
    protected Crafting _crafting;
    [SerializeField]
    [FormerlySerializedAs("craftingAsset")]
    //// Backing field for property <see cref="craftingAsset"/>.
    protected CraftingAsset _craftingAsset;

    [SerializeField]
    [FormerlySerializedAs("onMerge")]
    protected CraftMergeEvent m_onMerge = new CraftMergeEvent();
    [SerializeField]
    [FormerlySerializedAs("onSplit")]
    protected CraftSplitEvent m_onSplit = new CraftSplitEvent();

    /// <summary>
    /// When false, the pointer position stays at its press point, so Update keeps the destination
    /// at the cloud's starting position for the whole press.
    /// </summary>
    public bool moveable = true;
    /// <summary>
    /// Longest step the platform may take in one FixedUpdate, in world units.
    /// </summary>
    public float speed = 5;

    public InteractionHint interactionHint;

    public AbstractMovementBounds bounds;

    public Collider2D touchCollider;
    public Collider2D triggerCollider;

    /// <summary>
    /// Gates merging in OnTriggerEnter2D; pieces of a pinch split start with it false and get it
    /// back in OnTriggerExit2D.
    /// </summary>
    public bool canTriggerEnter = true;
    public bool canTriggerExit = false;

    public OneWayPlatform platform;

    /// <summary>
    /// Point the platform eases toward in FixedUpdate; set by Update, Merge and Split.
    /// </summary>
    private Vector2 _destinationPosition;

    private Vector2 startDragTransformPosition;
    /// <summary>
    /// Platform position at the end of the previous Update; it is the from-point for
    /// bounds.MovePoint and for the ridden distance.
    /// </summary>
    private Vector2 lastUpdatePosition;

    /// <summary>
    /// World point under the pointer at press time; Update compares it with the current pointer
    /// world point to find how far the finger has moved.
    /// </summary>
    private Vector3 startWorldPosition;
    private Vector2 moveFingerPosition;

    private Vector2 transformVelocity;

    /// <summary>
    /// Presses closer together than this many real seconds count toward a double tap.
    /// </summary>
    private const float minDoubleTapTime = 0.3f;
    private float lastTapTime = 0f;
    private int clickCounts = 0;

    protected PointerEventData _currentPointerEventData;
    /// <summary>
    /// int.MinValue means no pointer controls the cloud; the input handlers and FixedUpdate test
    /// against this sentinel.
    /// </summary>
    private int _pointerID = int.MinValue;
    /// <summary>
    /// Every pointer pressed on this cloud, controlling or not; holding exactly two makes Update
    /// check for a pinch.
    /// </summary>
    protected List<PointerEventData> _touches;

    public CraftMergeEvent onMerge
    {
        get { return m_onMerge; }
        set { m_onMerge = value; }
    }

    public CraftSplitEvent onSplit
    {
        get { return m_onSplit; }
        set { m_onSplit = value; }
    }

    #region Properties

    public Crafting crafting
    {
        get
        {
            return _crafting;
        }
        set
        {
	        _crafting = value;
        }
    }

    public CraftingAsset craftingAsset
    {
        get
        {
            return _craftingAsset;
        }

        set
        {
        	_craftingAsset = value;
        }
    }

    public Vector2 destinationPosition
    {
        get { return _destinationPosition; }
        set { _destinationPosition = value; }
    }

    /// <summary>
    /// Read from the held event data, not from _pointerID, so it is int.MinValue whenever no event
    /// data is held.
    /// </summary>
    public int pointerID
    {
        get
        {
            if (_currentPointerEventData == null)
                return int.MinValue;
            else
                return _currentPointerEventData.pointerId;
        }
    }

    public PointerEventData currentPointerEventData
    {
        get { return _currentPointerEventData; }
        // Also refreshes _pointerID through pointerID, so handing a cloud another cloud's event
        // data makes it follow that pointer, and assigning null releases control.
        set { _currentPointerEventData = value; _pointerID = pointerID; }
    }

    public List<PointerEventData> touches
    {
        get { return _touches; }
    }

    #endregion

    /// <summary>
    /// Stores a new list of the same event objects, so later AddTouch and RemoveTouch calls leave
    /// the caller's list alone; null clears the touches.
    /// </summary>
    public void SetTouches(List<PointerEventData> touches)
    {
        if (touches == null)
            _touches = null;
        else
            _touches = new List<PointerEventData>(touches.ToArray());
    }

    /// <summary>
    /// Skips null and duplicates, creates the list on first use, and returns its argument.
    /// </summary>
    private PointerEventData AddTouch(PointerEventData touch)
    {
        if (touch == null)
            return touch;

        if (_touches == null)
            _touches = new List<PointerEventData>();

        if (_touches.Contains(touch))
            return touch;

        _touches.Add(touch);

        return touch;
    }

    private PointerEventData RemoveTouch(PointerEventData touch)
    {
        if (_touches == null || _touches.Count == 0)
            return touch;

        _touches.Remove(touch);

        return touch;
    }

    /// <summary>
    /// Returns the first stored touch with the given pointer id, skipping null entries, or null
    /// when none matches.
    /// </summary>
    private PointerEventData GetTouch(int pointerID)
    {
        if (_touches == null || _touches.Count == 0)
            return null;

        for (int i = 0; i < _touches.Count; i++)
        {
            if (_touches[i] == null)
                continue;

            if (_touches[i].pointerId != pointerID)
                continue;

            return _touches[i];
        }

        return null;
    }

    protected override void Awake()
    {
        base.Awake();

        if (platform != null)
            platform.position = transform.position;
    }

    /// <summary>
    /// Moving the point from itself to itself through bounds snaps the transform inside the bounds.
    /// The destination and last position get that same point, so the cloud does not drift on its
    /// first frame, and any press or tap count from before the disable is dropped.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        //// Refresh destination position (do it anyway).
        if (bounds != null)
            transform.position = lastUpdatePosition = _destinationPosition = bounds.MovePoint(transform.position, transform.position);
        else
            transform.position = lastUpdatePosition = _destinationPosition = transform.position;

        //// Refresh pointerID.
        _pointerID = int.MinValue;

        //// Reset clickCounts.
        clickCounts = 0;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        //// Refresh pointerID.
        _pointerID = int.MinValue;

        //// Reset clickCounts.
        clickCounts = 0;
    }

    /// <summary>
    /// Every press is recorded for the pinch check, but only one arriving while no pointer controls
    /// the cloud takes control; a second finger returns right after being recorded.
    /// </summary>
    public void OnPointerDown(BaseEventData eventData)
    {
        PointerEventData pointerData = eventData as PointerEventData;

        //// Always add touch.
        AddTouch(pointerData);

        if (_pointerID == int.MinValue)
        {
            _pointerID = pointerData.pointerId;
            _currentPointerEventData = pointerData;
        }
        else
            return;

        // Example: taps at 1.00 s and 1.20 s real time are 0.2 apart, under 0.3, so the count
        // becomes 2 and the cloud splits below.
        if (Time.realtimeSinceStartup - lastTapTime < minDoubleTapTime)
            clickCounts += 1;
        else
            clickCounts = 1;

        lastTapTime = Time.realtimeSinceStartup;

        // Drag origin: Update adds the pointer's world movement since this press to this transform
        // position.
        startDragTransformPosition = transform.position;

        startWorldPosition = Touch2DRaycaster.ScreenToWorld(pointerData.pressPosition, transform);
        moveFingerPosition = pointerData.position;

        if (bounds != null) {
            bounds.ShowBounds();
		}

        // A double tap splits the cloud, and so does a press of the right or middle mouse button.
        if (clickCounts > 1 || _currentPointerEventData.pointerId == PointerInputModule.kMouseRightId || _currentPointerEventData.pointerId == PointerInputModule.kMouseMiddleId)
        {
            // Default split, with the two pieces pushed 0.5 apart on x.
            Split();
        }
    }

    /// <summary>
    /// Any release clears control, whichever pointer lifted; a release while nothing controls the
    /// cloud only removes its touch and leaves the bounds shown.
    /// </summary>
    public void OnPointerUp(BaseEventData eventData)
    {
        PointerEventData pointerData = eventData as PointerEventData;

        //// Always remove touch.
        RemoveTouch(pointerData);

        if (_pointerID != int.MinValue)
        {
            //// Refresh pointerID.
            _pointerID = int.MinValue;
            _currentPointerEventData = null;
        }
        else
            return;

        if (bounds != null)
            bounds.HideBounds();
    }

    public void OnBeginDrag(BaseEventData eventData)
    {
    }

    public void OnDrag(BaseEventData eventData)
    {
    }

    public void OnEndDrag(BaseEventData eventData)
    {
    }

    void FixedUpdate()
    {
        if (_pointerID != int.MinValue)
        {
            float useSpeed = 0.5f;

            // Half speed while something stands on the platform, full speed when it is empty.
            if (!platform.occupied)
            {
                useSpeed *= 2;
            }

            Vector2 position = platform.position;
            // Example: with a fixed step of 0.02 s, the platform covers 0.2 of the remaining gap
            // per step when empty and 0.1 when occupied.
            Vector2 nextPosition = Vector2.Lerp(position, _destinationPosition, Time.fixedDeltaTime * 10 * useSpeed);

            // Caps each step at speed, so a far destination is approached at no more than speed
            // per step.
            Vector2 difference = Vector2.ClampMagnitude(nextPosition - position, speed);

            platform.position = position + difference;
        }
    }

    /// <summary>
    /// Each frame this clears control when no input is held, recomputes the destination from the
    /// controlling pointer, counts ridden distance, checks for a pinch, and finally records the
    /// platform position for the next frame.
    /// </summary>
    private void Update()
    {
        //// Ensure movable cloud lies in the camera frustum.
        Bounds frustumBounds = CameraController.instance.frustumBounds;

        // Bounds keeps its centre, so this trims the visible box to 90% and clamped points stay a
        // margin inside the view.
        frustumBounds.size *= 0.9f;

        //// Handle pointer up manually ( sometimes OnPointerUp for touchscreen device is not called ).
        if (Input.touchCount == 0 && !Input.GetMouseButton (0) && !Input.GetMouseButton (1)
            && !Input.GetMouseButton (2)  && !PlayerInput.Get.GetButton (PlayerInput.CursorClick))
        {
            //// Hide bounds.
            if (bounds != null)
                bounds.HideBounds();

            // With no touch, no mouse button and no cursor click held, control and all touches are
            // dropped.
            _pointerID = int.MinValue;
            _currentPointerEventData = null;

            if (_touches != null)
                _touches.Clear();
        }

        if (_currentPointerEventData != null)
        {
            if (moveable)
                moveFingerPosition = _currentPointerEventData.position;

            Vector3 finalTouch = Touch2DRaycaster.ScreenToWorld(moveFingerPosition, transform);

            finalTouch.x = Mathf.Clamp(finalTouch.x, frustumBounds.min.x, frustumBounds.max.x);
            finalTouch.y = Mathf.Clamp(finalTouch.y, frustumBounds.min.y, frustumBounds.max.y);

            // Example: a cloud at (0, 0) pressed at world (1, 1), with the finger now at (3, 2),
            // gives an offset of (-2, -1) and a destination of (2, 1), keeping the grab point
            // under the finger.
            Vector2 offset = startWorldPosition - finalTouch;

            Vector2 destinationTransform = startDragTransformPosition - offset;

            if (platform.occupied) {
                // While occupied, each frame passes 0.05 times the gap between the drag target and
                // the last platform position to the save manager; the returned value picks which
                // achievement to report.
                float distance = SaveManager.AddCloudDistance (Vector2.Distance (destinationTransform, lastUpdatePosition) * 0.05f);

                // Only the highest tier reached is reported in a given frame.
                if (distance >= 200) {
                    AchievementManager.ReportAchievement ("com.brarelia.melderel2.cloudriderexpert");
                }
                else if (distance >= 50) {
                    AchievementManager.ReportAchievement ("com.brarelia.melderel2.cloudridermaster");
                }
                else if (distance >= 20) {
                    AchievementManager.ReportAchievement ("com.brarelia.melderel2.cloudrider");
                }
			}

            // When bounds exist, MovePoint gets the last position and the wanted one, and its
            // result becomes the destination.
            if (destinationTransform != lastUpdatePosition)
            {
                if (bounds != null)
                    _destinationPosition = bounds.MovePoint(lastUpdatePosition, destinationTransform);
                else
                    _destinationPosition = destinationTransform;
            }
        }

        //// Handle pinch gesture.
        if (_touches != null && _touches.Count == 2)
        {
            float initialTouchDistance;
            float moveFingerDistance;

                // Both current and press positions are projected to world space at the cloud's
                // depth from the camera, so the spread is measured in world units.
                Camera camera = Camera.main;

                float distanceBetweenCamearAndChar = Mathf.Abs (camera.transform.position.z - transform.position.z);
                moveFingerDistance = Vector2.Distance (camera.ScreenToWorldPoint(new Vector3(_touches[0].position.x, _touches[0].position.y, distanceBetweenCamearAndChar)),
                    camera.ScreenToWorldPoint(new Vector3(_touches[1].position.x, _touches[1].position.y, distanceBetweenCamearAndChar)));

                initialTouchDistance = Vector2.Distance (camera.ScreenToWorldPoint(new Vector3(_touches[0].pressPosition.x, _touches[0].pressPosition.y, distanceBetweenCamearAndChar)),
                    camera.ScreenToWorldPoint(new Vector3(_touches[1].pressPosition.x, _touches[1].pressPosition.y, distanceBetweenCamearAndChar)));

            // Example: fingers pressed 1.0 apart and now 1.3 apart give 0.3, which is at least
            // 0.25, so the cloud splits and each piece takes one finger.
            float dragDistance = moveFingerDistance - initialTouchDistance;
            float pinchGestureRadius = 0.25f;

            if (dragDistance >= pinchGestureRadius)
                Split(true);
        }

        // Recorded every frame, even with no pointer, for the next frame's MovePoint and distance.
        Vector2 finalPosition = platform.position;
        transformVelocity = finalPosition - lastUpdatePosition;
        lastUpdatePosition = finalPosition;
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (!canTriggerEnter)
            return;

        // Ignores this cloud's own trigger collider and colliders without an attached Rigidbody2D,
        // and merges only with a CloudController on that rigidbody's object.
        if (collider == triggerCollider || collider.attachedRigidbody == null)
            return;

        CloudController cloud = collider.attachedRigidbody.GetComponent<CloudController>();

        if (cloud == null)
            return;

        Merge(cloud);
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        if (!canTriggerExit)
            return;

        if (collider == triggerCollider || collider.attachedRigidbody == null)
            return;

        CloudController cloud = collider.attachedRigidbody.GetComponent<CloudController>();

        if (cloud == null)
            return;

        // After leaving another cloud once, a pinch-split piece may merge again, and further exits
        // are ignored.
        canTriggerEnter = true;
        canTriggerExit = false;
    }

    public void Merge(ICraftable otherCraftable)
    {
        // Unity's overloaded == makes this true for a destroyed component; without a Crafting
        // there is nothing to merge.
        if (this == null || _crafting == null)
            return;

        // Both flags go off first, so further trigger callbacks on this cloud start no second
        // merge.
        canTriggerEnter = false;
        canTriggerExit = false;

        CloudController cloud = _crafting.Merge(this, otherCraftable) as CloudController;

        if (cloud == null)
            return;

        // Example: clouds at (0, 0) and (2, 1) give a merged cloud at (1, 0.5), and its platform
        // jumps there.
        Vector2 cloudPosition = Vector3.Lerp(transform.position, otherCraftable.transform.position, 0.5f);
        cloud.destinationPosition = cloudPosition;

        if (cloud.platform != null)
            cloud.platform.Teleport(cloudPosition);

        cloud.triggerCollider.enabled = true;

        // The result inherits these bounds and, if one is held, this pointer, so the drag carries
        // on with the merged cloud.
        cloud.bounds = bounds;

        if (_currentPointerEventData != null)
            cloud.currentPointerEventData = _currentPointerEventData;
    }

    public void Split(bool pinchGesture = false)
    {
        if (this == null || _crafting == null)
            return;

        ICraftable craft1;
        ICraftable craft2;

        // Crafting.Split returns the spawn point and the two pieces; a piece that is not a
        // CloudController is skipped.
        Vector3 cloudPosition = _crafting.Split(this, out craft1, out craft2);

        CloudController cloudController1 = craft1 as CloudController;
        CloudController cloudController2 = craft2 as CloudController;

        if (cloudController1 != null)
        {
            Vector3 cloudPosition1 = cloudPosition;

            cloudController1.bounds = bounds;

            // A pinch leaves both pieces at the spawn point, gives each one of the two fingers,
            // and blocks their merging until they have separated once.
            if (pinchGesture)
            {
                cloudController1.canTriggerEnter = false;
                cloudController1.canTriggerExit = true;

                cloudController1.currentPointerEventData = _touches[0];
            }
            else
            {
                // Example: a split at (2, 3) places the pieces at (1.5, 3) and (2.5, 3).
                cloudPosition1 += new Vector3(-0.5f, 0);

                if (cloudController1.bounds != null)
                    cloudController1.bounds.HideBounds();
            }

            if (cloudController1.platform != null)
                cloudController1.platform.Teleport(cloudPosition1);

            cloudController1.destinationPosition = cloudPosition1;
        }

        if (cloudController2 != null)
        {
            Vector3 cloudPosition2 = cloudPosition;

            cloudController2.bounds = bounds;

            if (pinchGesture)
            {
                cloudController2.canTriggerEnter = false;
                cloudController2.canTriggerExit = true;

                cloudController2.currentPointerEventData = _touches[1];
            }
            else
            {
                cloudPosition2 += new Vector3(0.5f, 0);

                if (cloudController2.bounds != null)
                    cloudController2.bounds.HideBounds();
            }

            if (cloudController2.platform != null)
                cloudController2.platform.Teleport(cloudPosition2);

            cloudController2.destinationPosition = cloudPosition2;
        }
    }

    public bool StandindOnPlatform {
        get
        {
            return platform.occupied;
        }
    }

    /// <summary>
    /// Explicit ICraftable members expose the component's own gameObject and transform.
    /// </summary>
    GameObject ICraftable.gameObject
    {
        get { return gameObject; }
    }

    Transform ICraftable.transform
    {
        get { return transform; }
    }
}
