/*
 * Lets a left-button drag steer a platform and seat it in drag-and-drop slots. The first
 * qualifying drag claims its pointer id, and the drag callbacks only store screen positions. Each
 * frame, Update converts the pointer to world space, estimates its velocity, drops the platform
 * into a free listed slot within dropDistanceTolerance, takes it out once the pointer is farther
 * than takeDistanceTolerance from its slot, and otherwise pushes the platform toward the pointer.
 * Drop and Take share a 0.25 s real-time guard.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class DragAndDropPlatform : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [Serializable]
    public class TriggerEvent : UnityEvent {}

    private float minDragAndDropTime = 0.25f;

	public Vector2 force = Vector2.zero;
	/// <summary>
	/// Caps the magnitude of force times distance on each axis of the steering step.
	/// </summary>
	public float clampForce = 1;
	public bool dragRelative = false;
	public bool moveable = true;
	public bool tweenToDrop = true;

	[Tooltip("Applied Gravity When Holding")]
	public float gravityScale = 1;

	public List<DragAndDropSlot> dropSlots;
	[HideInInspector]
	public DragAndDropSlot dropSlot;

	[Tooltip("How much space can be between the center of tile and slot for tile to fit.")]
	public float dropDistanceTolerance = 0.1f;
	public float takeDistanceTolerance = 0.2f;

	public CorePlatform platform;

	private float lastDragAndDropTime = 0;

	private int pointerId = int.MinValue;

	private Vector2 worldClickPosition;
	[HideInInspector]
	public Vector2 worldDragPosition;
	private Vector2 worldDragLastPosition;
	private Vector2 worldVelocity;

	private Vector2 screenClickPosition;
	private Vector2 screenDragPosition;

	private Vector2 platformPosition;
	private Vector2 direction;
	private Vector2 normalized;
	private float distance;

    private Vector2 lastPosition;

    [SerializeField]
    [FormerlySerializedAs("onDropped")]
    protected TriggerEvent m_onDropped = new TriggerEvent();
    [SerializeField]
    [FormerlySerializedAs("onTaken")]
    protected TriggerEvent m_onTaken = new TriggerEvent();

    #region Properties

    public TriggerEvent onDropped
    {
        get { return m_onDropped; }
        set { m_onDropped = value; }
    }

    public TriggerEvent onTaken
    {
        get { return m_onTaken; }
        set { m_onTaken = value; }
    }

    #endregion

    /// <summary>
    /// When PlayerInput.focusable is set, this stops a platform dropped during the current drag
    /// from being taken out again until a new drag begins.
    /// </summary>
    protected bool droppedWhileDragged = false;

    protected override void OnEnable()
    {
        base.OnEnable();

        //// Refresh pointerId.
        pointerId = int.MinValue;
    }

    public void OnBeginDrag(PointerEventData eventData)
	{
        //// Do nothing if not active, not moveable or eventData is not left mouse button.
        if (!IsActive() || !moveable || eventData.button != PointerEventData.InputButton.Left || pointerId != int.MinValue)
            return;

        pointerId = eventData.pointerId;

        screenDragPosition = eventData.position;
		worldDragPosition = worldDragLastPosition = Touch2DRaycaster.ScreenToWorld(screenDragPosition, transform);
		worldVelocity = Vector2.zero;

        droppedWhileDragged = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        //// Do nothing if not active, not moveable, eventData is not left mouse button or pointerId did not match with eventData.
        if (!IsActive() || !moveable || eventData.button != PointerEventData.InputButton.Left || pointerId != eventData.pointerId)
            return;

        screenDragPosition = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
	{
        //// Do nothing if not active, not moveable, eventData is not left mouse button or pointerId did not match with eventData.
        if (!IsActive() || !moveable || eventData.button != PointerEventData.InputButton.Left || pointerId != eventData.pointerId)
            return;

        pointerId = int.MinValue;

        screenDragPosition = eventData.position;
		worldVelocity = Vector2.zero;

		droppedWhileDragged = false;
    }

	private void Update()
	{
		if (pointerId != int.MinValue)
		{
			worldDragPosition = Touch2DRaycaster.ScreenToWorld(screenDragPosition, transform);

			// A zero frame time, such as while paused, gives zero velocity instead of dividing by
			// zero.
			if (Time.deltaTime != 0)
				worldVelocity = (worldDragPosition - worldDragLastPosition) / Time.deltaTime;
			else
				worldVelocity = Vector2.zero;

			worldDragLastPosition = worldDragPosition;

            // An empty slot list ends this frame's work here, so the steering below runs only when
            // at least one slot is listed.
            if (dropSlots.Count == 0)
                return;

            if (dropSlot == null) {
				// Another free slot within tolerance in the same pass is refused by Drop's time
				// guard, because the first drop has just set lastDragAndDropTime.
				for (int i = 0; i < dropSlots.Count; i++) {
					if (dropSlots[i] == null)
						continue;

					if (dropSlots[i].filledDroppable != null)
						continue;

					if (Vector2.Distance(worldDragPosition, dropSlots[i].transform.position) < dropDistanceTolerance) {
						Drop(dropSlots[i]);
					}
				}
			}
			else {
				if (PlayerInput.focusable) {
					if (!droppedWhileDragged) {
						CheckTaken(worldDragPosition);
					}
				}
				else {
					CheckTaken(worldDragPosition);
				}
			}

			if (pointerId == int.MinValue)
				return;

			// While seated, the platform stays where Drop placed it and is not steered.
			if (dropSlot != null)
				return;

			platformPosition = platform.position;

			// Relative mode pushes along the pointer's velocity; otherwise the push points from
			// the platform to the pointer.
			if (dragRelative) {
				direction = worldVelocity;
			}
			else {
				direction = worldDragPosition - platformPosition;
			}

			distance = direction.magnitude;

			normalized = direction;
			
			if (distance != 0)
			{
				normalized.x /= distance;
				normalized.y /= distance;
			}
			
			Vector2 newForce = normalized;

			// Example: direction (0.03, 0.04) has distance 0.05 and normalises to (0.6, 0.8); with
			// force (10, 10), 10 × 0.05 = 0.5 lies within clampForce 1, so the push is (0.3, 0.4)
			// before gravity; at distance 2 the product 20 is clamped to 1.
			newForce.x *= Mathf.Clamp(force.x * distance, -clampForce, clampForce);
			newForce.y *= Mathf.Clamp(force.y * distance, -clampForce, clampForce);
			
			// Adds Physics2D.gravity scaled by gravityScale and 0.05, so a gravityScale of 0
			// removes the pull.
			newForce += Physics2D.gravity * gravityScale * 0.05f;
			
			platform.position = platformPosition + (newForce * Time.fixedDeltaTime);
		}
	}
	
	public void Drop(DragAndDropSlot slot)
	{
		// Refused within 0.25 real seconds of the last drop or take.
		if (Time.realtimeSinceStartup - lastDragAndDropTime < minDragAndDropTime)
			return;

        dropSlot = slot;
		slot.Drop(this);

		platform.velocity = Vector2.zero;
		worldVelocity = Vector2.zero;

		droppedWhileDragged = true;

        lastDragAndDropTime = Time.realtimeSinceStartup;

        // Either snaps the platform to the slot or passes the slot position to positionTo, keeping
        // this component's z in both cases.
        if (!tweenToDrop)
        {
            platform.transform.position = new Vector3(dropSlot.transform.position.x, dropSlot.transform.position.y, transform.position.z);
        }
        else
        {
            platform.transform.positionTo(0.1f, new Vector3(dropSlot.transform.position.x, dropSlot.transform.position.y, transform.position.z), false);
        }

        m_onDropped.Invoke();
    }
	
	public void CheckTaken(Vector2 mousePosition)
	{
		// Example: with drop tolerance 0.1 and take tolerance 0.2, a pointer 0.15 from the slot
		// keeps the platform seated; it must pass 0.2 to come out, so the platform does not
		// flicker at the edge.
		if (Vector2.Distance(mousePosition, dropSlot.transform.position) > takeDistanceTolerance)
		{
			Take();
		}
	}
	
	public void Take()
	{
        if (Time.realtimeSinceStartup - lastDragAndDropTime < minDragAndDropTime)
            return;

        if (dropSlot == null)
			return;

		dropSlot.Take();
		dropSlot = null;

        lastDragAndDropTime = Time.realtimeSinceStartup;

        m_onTaken.Invoke();
    }

    /// <summary>
    /// Releasing the claimed pointer means a re-enabled platform waits for a fresh drag.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();

        //// Refresh pointerId.
        pointerId = int.MinValue;
    }
}
