// Stand-in for Unity's UnityEngine.UI Selectable, Navigation, Button, Toggle, Slider and Scrollbar: state, navigation and events, nothing drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct Navigation
    {
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

        [SerializeField] Mode m_Mode;
        [SerializeField] Selectable m_SelectOnUp;
        [SerializeField] Selectable m_SelectOnDown;
        [SerializeField] Selectable m_SelectOnLeft;
        [SerializeField] Selectable m_SelectOnRight;

        public Mode mode { get { return m_Mode; } set { m_Mode = value; } }
        public Selectable selectOnUp { get { return m_SelectOnUp; } set { m_SelectOnUp = value; } }
        public Selectable selectOnDown { get { return m_SelectOnDown; } set { m_SelectOnDown = value; } }
        public Selectable selectOnLeft { get { return m_SelectOnLeft; } set { m_SelectOnLeft = value; } }
        public Selectable selectOnRight { get { return m_SelectOnRight; } set { m_SelectOnRight = value; } }

        public static Navigation defaultNavigation { get { var n = new Navigation(); n.m_Mode = Mode.Automatic; return n; } }
    }

    public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        static readonly List<Selectable> s_List = new List<Selectable>();

        [SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;
        [SerializeField] bool m_Interactable = true;

        protected Selectable() { }

        public static List<Selectable> allSelectables { get { s_List.RemoveAll(s => s == null); return s_List; } }

        public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public Animator animator { get { return GetComponent<Animator>(); } }

        protected bool isPointerInside { get; private set; }
        protected bool isPointerDown { get; private set; }
        protected bool hasSelection { get; private set; }

        // Interactable and no parent CanvasGroup forbids it.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled)
                {
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) break;
                }
            }
            return true;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_List.Add(this);
        }

        protected override void OnDisable()
        {
            s_List.Remove(this);
            isPointerInside = false;
            isPointerDown = false;
            hasSelection = false;
            base.OnDisable();
        }

        public virtual void Select()
        {
            EventSystem es = EventSystem.current;
            if (es == null || es.alreadySelecting) return;
            es.SetSelectedGameObject(gameObject);
        }

        /// <summary>
        /// The direction is used in world axes here, whereas Unity's Selectable first turns it by
        /// the object's rotation, so rotated controls navigate differently.
        /// </summary>
        public virtual Selectable FindSelectableOnLeft() { return FindOnAxis(m_Navigation.selectOnLeft, Navigation.Mode.Horizontal, Vector3.left); }
        public virtual Selectable FindSelectableOnRight() { return FindOnAxis(m_Navigation.selectOnRight, Navigation.Mode.Horizontal, Vector3.right); }
        public virtual Selectable FindSelectableOnUp() { return FindOnAxis(m_Navigation.selectOnUp, Navigation.Mode.Vertical, Vector3.up); }
        public virtual Selectable FindSelectableOnDown() { return FindOnAxis(m_Navigation.selectOnDown, Navigation.Mode.Vertical, Vector3.down); }

        // Explicit navigation gives its own target; Horizontal/Vertical/Automatic search along an axis they include.
        Selectable FindOnAxis(Selectable explicitTarget, Navigation.Mode axis, Vector3 dir)
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit) return explicitTarget;
            return (m_Navigation.mode & axis) != 0 ? FindSelectable(dir) : null;
        }

        internal Selectable FindSelectableOn(MoveDirection d)
        {
            switch (d)
            {
                case MoveDirection.Left: return FindSelectableOnLeft();
                case MoveDirection.Right: return FindSelectableOnRight();
                case MoveDirection.Up: return FindSelectableOnUp();
                case MoveDirection.Down: return FindSelectableOnDown();
            }
            return null;
        }

        // Automatic navigation: the nearest interactable selectable whose centre lies in that direction.
        public Selectable FindSelectable(Vector3 dir)
        {
            // Distances run from this object's centre, whereas Unity measures from the point on
            // this rect's edge that faces the direction, so close or overlapping controls can rank
            // differently.
            Vector3 from = transform.position;
            Selectable best = null;
            float bestScore = float.PositiveInfinity;
            foreach (var s in allSelectables)
            {
                if (s == this || !s.IsInteractable() || s.navigation.mode == Navigation.Mode.None) continue;
                Vector3 v = s.transform.position - from;
                float along = Vector3.Dot(dir, v);
                if (along <= 0f) continue;
                float score = v.sqrMagnitude / along;
                if (score < bestScore) { bestScore = score; best = s; }
            }
            return best;
        }

        public virtual void OnMove(AxisEventData eventData)
        {
            Selectable sel = FindSelectableOn(eventData.moveDir);
            if (sel != null && sel.IsActive()) eventData.selectedObject = sel.gameObject;
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && m_Navigation.mode != Navigation.Mode.None && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            isPointerDown = true;
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            isPointerDown = false;
        }

        public virtual void OnPointerEnter(PointerEventData eventData) { isPointerInside = true; }
        public virtual void OnPointerExit(PointerEventData eventData) { isPointerInside = false; }
        public virtual void OnSelect(BaseEventData eventData) { hasSelection = true; }
        public virtual void OnDeselect(BaseEventData eventData) { hasSelection = false; }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        protected Button() { }

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }

        public virtual void OnSubmit(BaseEventData eventData) { Press(); }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        protected Toggle() { }

        /// <summary>
        /// This stub has no ToggleGroup, so setting isOn never turns other toggles off and never
        /// refuses to switch off, as Unity's Toggle does when it belongs to a group.
        /// </summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(m_IsOn);
            }
        }

        void InternalToggle()
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            InternalToggle();
        }

        public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }
    }

    public class Slider : Selectable, IDragHandler
    {
        public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }

        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] RectTransform m_HandleRect;
        [SerializeField] Direction m_Direction = Direction.LeftToRight;
        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] protected float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        protected Slider() { }

        public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; } }
        public Direction direction { get { return m_Direction; } set { m_Direction = value; } }
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public virtual float value
        {
            get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
            set { Set(value); }
        }

        public float normalizedValue
        {
            get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value); }
            set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
        }

        void Set(float input)
        {
            float v = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }

        bool reverse { get { return m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom; } }
        int axis { get { return m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft ? 0 : 1; } }

        // The pointer's place along the slider's own rect sets the value.
        void UpdateDrag(PointerEventData eventData)
        {
            // The pointer is measured against the slider's own rect with no grab offset, whereas
            // Unity uses the handle's container rect and keeps the handle from jumping when it is
            // pressed directly.
            var rt = transform as RectTransform;
            if (rt == null) return;
            Vector2 local;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out local);
            Rect r = rt.rect;
            float t = axis == 0 ? Mathf.InverseLerp(r.xMin, r.xMax, local.x) : Mathf.InverseLerp(r.yMin, r.yMax, local.y);
            normalizedValue = reverse ? 1f - t : t;
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            base.OnPointerDown(eventData);
            if (IsActive() && IsInteractable()) UpdateDrag(eventData);
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            UpdateDrag(eventData);
        }

        public override void OnMove(AxisEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) { base.OnMove(eventData); return; }
            float step = m_WholeNumbers ? 1f : (m_MaxValue - m_MinValue) * 0.1f;
            bool horizontal = axis == 0;
            MoveDirection inc = horizontal ? (reverse ? MoveDirection.Left : MoveDirection.Right) : (reverse ? MoveDirection.Down : MoveDirection.Up);
            MoveDirection dec = horizontal ? (reverse ? MoveDirection.Right : MoveDirection.Left) : (reverse ? MoveDirection.Up : MoveDirection.Down);
            if (eventData.moveDir == inc && FindOnDir(inc) == null) Set(value + step);
            else if (eventData.moveDir == dec && FindOnDir(dec) == null) Set(value - step);
            else base.OnMove(eventData);
        }

        /// <summary>
        /// Only Explicit navigation can supply a neighbour here, so in Horizontal or Vertical mode
        /// a move along the axis always changes the value, whereas Unity's Slider also looks for a
        /// neighbour in those modes.
        /// </summary>
        Selectable FindOnDir(MoveDirection d) { return navigation.mode == Navigation.Mode.Explicit ? FindSelectableOn(d) : null; }
    }

    /// <summary>
    /// Unlike Unity's Scrollbar, this one has no size, steps, direction, dragging or move handling,
    /// so its value changes only through value or Set.
    /// </summary>
    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        [SerializeField] float m_Value;
        [SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();

        protected Scrollbar() { }

        public float value { get { return m_Value; } set { Set(value, true); } }

        internal void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp01(input);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) m_OnValueChanged.Invoke(v);
        }

        public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
    }
}
