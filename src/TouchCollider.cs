/*
 * Turns EventSystem pointer callbacks on this object into Inspector-configurable UnityEvents, one
 * for each phase: click, down, up, enter, exit, begin drag, drag and end drag. Each phase has its
 * own support flag and required mouse button. A handler forwards the event only when its flag is
 * on, the component is active and interactable, and the event's button matches. Click and down
 * also drop presses that come within minClickDelay seconds of the previous attempt of the same
 * kind. RequireComponent makes sure a Collider2D sits on the same object, and Awake caches it.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Collider2D))]
public class TouchCollider : UIBehaviour, IPointerDownHandler, IPointerClickHandler, IDragHandler, IPointerUpHandler, IEndDragHandler, IEventSystemHandler, IBeginDragHandler, IPointerEnterHandler, IPointerExitHandler {
    protected Collider2D _collider2D;
    /// <summary>
    /// Zero turns the debounce off, because the elapsed time is never below zero.
    /// </summary>
    public float minClickDelay = 0;
    /// <summary>
    /// Click and down keep separate timestamps, so each debounces on its own.
    /// </summary>
    protected float lastClickTime;
    protected float lastPointerDownTime;
    bool isPointerInside = false;
    bool isPointerDown = false;

	#region Required Variables

	/// <summary>
	/// Concrete subclass so Unity can serialize the generic event and show it in the Inspector.
	/// </summary>
	[Serializable]
	public class TouchEvent : UnityEvent<PointerEventData> {
	}

	/// <summary>
	/// Read through the virtual IsInteractable, which every handler checks and which subclasses can
	/// override to add conditions.
	/// </summary>
	[SerializeField]
    [Tooltip("Can be interacted with?")]
    private bool m_Interactable = true;

    public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

    /// <summary>
    /// All support flags default to false, so nothing fires until a phase is switched on.
    /// </summary>
    [Tooltip("Trigger events on click?")]
    public bool supportOnClick = false;
    [Tooltip("Which mouse button should interact?")]
    public PointerEventData.InputButton mouseButtonOnClick = PointerEventData.InputButton.Left;

    /// <summary>
    /// Keeps values saved under the older field name when the object is loaded; the other events do
    /// the same.
    /// </summary>
    [FormerlySerializedAs("onClick")]
    [SerializeField]
    private TouchEvent m_OnClick = new TouchEvent();
    public TouchEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

    [Tooltip("Trigger events on Down?")]
    public bool supportOnDown = false;
    [Tooltip("Which mouse button should interact?")]
    public PointerEventData.InputButton mouseButtonOnDown = PointerEventData.InputButton.Left;

    [FormerlySerializedAs("onDown")]
    [SerializeField]
    private TouchEvent m_OnDown = new TouchEvent();
    public TouchEvent onDown { get { return m_OnDown; } set { m_OnDown = value; } }

    [Tooltip("Trigger events on up?")]
    public bool supportOnUp = false;
    [Tooltip("Which mouse button should interact?")]
    public PointerEventData.InputButton mouseButtonOnUp = PointerEventData.InputButton.Left;

    [FormerlySerializedAs("onUp")]
    [SerializeField]
    private TouchEvent m_OnUp = new TouchEvent();
    public TouchEvent onUp { get { return m_OnUp; } set { m_OnUp = value; } }

    [Tooltip("Trigger events on enter?")]
    public bool supportOnEnter = false;
    [Tooltip("Which mouse button should interact?")]
    public PointerEventData.InputButton mouseButtonOnEnter = PointerEventData.InputButton.Left;

    [FormerlySerializedAs("onEnter")]
    [SerializeField]
    private TouchEvent m_OnEnter = new TouchEvent();
    public TouchEvent onEnter { get { return m_OnEnter; } set { m_OnEnter = value; } }

    [Tooltip("Trigger events on exit?")]
    public bool supportOnExit = false;
    [Tooltip("Which mouse button should interact?")]
    public PointerEventData.InputButton mouseButtonOnExit = PointerEventData.InputButton.Left;

    [FormerlySerializedAs("onExit")]
    [SerializeField]
    private TouchEvent m_OnExit = new TouchEvent();
    public TouchEvent onExit { get { return m_OnExit; } set { m_OnExit = value; } }

    [Tooltip("Trigger events on begin drag?")]
    public bool supportOnBeginDrag = false;
    [Tooltip("Which mouse button should interact?")]
    public PointerEventData.InputButton mouseButtonOnBeginDrag = PointerEventData.InputButton.Left;

    [FormerlySerializedAs("onBeginDrag")]
    [SerializeField]
    private TouchEvent m_OnBeginDrag = new TouchEvent();
    public TouchEvent onBeginDrag { get { return m_OnBeginDrag; } set { m_OnBeginDrag = value; } }

    [Tooltip("Trigger events on drag?")]
    public bool supportOnDrag = false;
    [Tooltip("Which mouse button should interact?")]
    public PointerEventData.InputButton mouseButtonOnDrag = PointerEventData.InputButton.Left;

    [FormerlySerializedAs("onDrag")]
    [SerializeField]
    private TouchEvent m_OnDrag = new TouchEvent();
    public TouchEvent onDrag { get { return m_OnDrag; } set { m_OnDrag = value; } }

    [Tooltip("Trigger events on end drag?")]
    public bool supportOnEndDrag = false;
    [Tooltip("Which mouse button should interact?")]
    public PointerEventData.InputButton mouseButtonOnEndDrag = PointerEventData.InputButton.Left;

    [FormerlySerializedAs("onEndDrag")]
    [SerializeField]
    private TouchEvent m_OnEndDrag = new TouchEvent();
    public TouchEvent onEndDrag { get { return m_OnEndDrag; } set { m_OnEndDrag = value; } }
	#endregion

    protected override void Awake() {
        base.Awake();
        _collider2D = GetComponent<Collider2D>();
    }

    protected override void OnEnable() {
        base.OnEnable();
    }

    public virtual bool IsInteractable() {
        return m_Interactable;
    }

    public virtual void OnPointerClick(PointerEventData eventData) {
        if (!supportOnClick) return;
        // IsActive from UIBehaviour is false while the component is disabled or its object is
        // inactive in the hierarchy.
        if (!IsActive() || !IsInteractable() || eventData.button != mouseButtonOnClick) return;
        if (Time.realtimeSinceStartup - lastClickTime < minClickDelay) {
            // Example with minClickDelay 0.3: a click at 10.0 fires; one at 10.2 is dropped but
            // moves the timestamp to 10.2, so one at 10.45 is dropped too; a click fires only
            // after 0.3 seconds with no attempt at all.
            lastClickTime = Time.realtimeSinceStartup;
            return;
        }
        lastClickTime = Time.realtimeSinceStartup;
        m_OnClick.Invoke(eventData);
    }

    public virtual void OnPointerDown(PointerEventData eventData) {
        if (!supportOnDown) return;
        if (!IsActive() || !IsInteractable() || eventData.button != mouseButtonOnDown) return;
        // A down dropped here leaves isPointerDown unchanged and fires nothing.
        if (Time.realtimeSinceStartup - lastPointerDownTime < minClickDelay) {
            lastPointerDownTime = Time.realtimeSinceStartup;
            return;
        }
        lastPointerDownTime = Time.realtimeSinceStartup;
        isPointerDown = true;
        m_OnDown.Invoke(eventData);
    }
    
    /// <summary>
    /// Up has no debounce, so an up still fires after its down was dropped.
    /// </summary>
    public virtual void OnPointerUp(PointerEventData eventData) {
        if (!supportOnUp) return;
        if (!IsActive() || !IsInteractable() || eventData.button != mouseButtonOnUp) return;
        isPointerDown = false;
        m_OnUp.Invoke(eventData);
    }

    public virtual void OnPointerEnter(PointerEventData eventData) {
        if (!supportOnEnter) return;
        // Enter also needs the event's button to match mouseButtonOnEnter, and exit and the drag
        // phases have the same kind of button check.
        if (!IsActive() || !IsInteractable() || eventData.button != mouseButtonOnEnter) return;
        isPointerInside = true;
        m_OnEnter.Invoke(eventData);
    }

    public virtual void OnPointerExit(PointerEventData eventData) {
        if (!supportOnExit) return;
        if (!IsActive() || !IsInteractable() || eventData.button != mouseButtonOnExit) return;
        isPointerInside = false;
        m_OnExit.Invoke(eventData);
    }

    /// <summary>
    /// The drag phases are gated like the others but have no debounce.
    /// </summary>
    public virtual void OnBeginDrag(PointerEventData eventData) {
        if (!supportOnBeginDrag) return;
        if (!IsActive() || !IsInteractable() || eventData.button != mouseButtonOnBeginDrag) return;
        isPointerInside = false;
        m_OnBeginDrag.Invoke(eventData);
    }

    public virtual void OnDrag(PointerEventData eventData) {
        if (!supportOnDrag) return;
        if (!IsActive() || !IsInteractable() || eventData.button != mouseButtonOnDrag) return;
        isPointerInside = false;
        m_OnDrag.Invoke(eventData);
    }

    public virtual void OnEndDrag(PointerEventData eventData) {
        if (!supportOnEndDrag) return;
        if (!IsActive() || !IsInteractable() || eventData.button != mouseButtonOnEndDrag) return;
        isPointerInside = false;
        m_OnEndDrag.Invoke(eventData);
    }
}
