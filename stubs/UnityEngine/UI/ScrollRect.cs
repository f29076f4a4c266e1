// Stand-in for Unity's UnityEngine.UI.ScrollRect: content moved by drags, inertia and normalized positions; nothing drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's ScrollRect, this class does not handle IScrollHandler, so the mouse wheel
    /// never scrolls it, and it never hides or resizes its scrollbars.
    /// </summary>
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] float m_Elasticity = 0.1f;
        [SerializeField] bool m_Inertia = true;
        [SerializeField] float m_DecelerationRate = 0.135f;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] Scrollbar m_HorizontalScrollbar;
        [SerializeField] Scrollbar m_VerticalScrollbar;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        Vector2 m_Velocity;
        bool m_Dragging;
        Vector2 m_PointerStartLocalCursor;
        Vector2 m_ContentStartPosition;
        Vector2 m_PrevPosition;
        UnityAction<float> m_HListener, m_VListener;

        protected ScrollRect() { }

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        protected RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : transform as RectTransform; } }

        public void StopMovement() { m_Velocity = Vector2.zero; }

        // Content and view bounds in the view rect's space; content smaller than the view is grown around its pivot.
        void GetBounds(out Vector2 viewMin, out Vector2 viewMax, out Vector2 contentMin, out Vector2 contentMax)
        {
            Rect v = viewRect.rect;
            viewMin = v.min;
            viewMax = v.max;
            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            Matrix4x4 toView = viewRect.worldToLocalMatrix;
            contentMin = new Vector2(float.MaxValue, float.MaxValue);
            contentMax = new Vector2(float.MinValue, float.MinValue);
            foreach (var c in corners)
            {
                Vector3 p = toView.MultiplyPoint3x4(c);
                contentMin = Vector2.Min(contentMin, new Vector2(p.x, p.y));
                contentMax = Vector2.Max(contentMax, new Vector2(p.x, p.y));
            }
            for (int axis = 0; axis < 2; axis++)
            {
                float diff = (viewMax[axis] - viewMin[axis]) - (contentMax[axis] - contentMin[axis]);
                if (diff > 0f)
                {
                    contentMin[axis] -= diff * m_Content.pivot[axis];
                    contentMax[axis] += diff * (1f - m_Content.pivot[axis]);
                }
            }
        }

        float GetNormalized(int axis)
        {
            if (m_Content == null) return 0f;
            Vector2 vMin, vMax, cMin, cMax;
            GetBounds(out vMin, out vMax, out cMin, out cMax);
            float hidden = (cMax[axis] - cMin[axis]) - (vMax[axis] - vMin[axis]);
            if (hidden <= 0f) return vMin[axis] > cMin[axis] ? 1f : 0f;
            return (vMin[axis] - cMin[axis]) / hidden;
        }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null) return;
            Vector2 vMin, vMax, cMin, cMax;
            GetBounds(out vMin, out vMax, out cMin, out cMax);
            float hidden = (cMax[axis] - cMin[axis]) - (vMax[axis] - vMin[axis]);
            float newMin = vMin[axis] - value * hidden;
            Vector3 lp = m_Content.localPosition;
            float np = lp[axis] + newMin - cMin[axis];
            // Any change moves the content here, however small, while Unity ignores changes of
            // 0.01 or less.
            if (lp[axis] == np) return;
            lp[axis] = np;
            m_Content.localPosition = lp;
            m_Velocity[axis] = 0f;
        }

        public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalizedPosition(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalizedPosition(value, 1); } }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }

        Vector2 CalculateOffset(Vector2 delta)
        {
            Vector2 offset = Vector2.zero;
            if (m_MovementType == MovementType.Unrestricted || m_Content == null) return offset;
            Vector2 vMin, vMax, cMin, cMax;
            GetBounds(out vMin, out vMax, out cMin, out cMax);
            cMin += delta;
            cMax += delta;
            for (int axis = 0; axis < 2; axis++)
            {
                if (axis == 0 ? !m_Horizontal : !m_Vertical) continue;
                if (cMin[axis] > vMin[axis]) offset[axis] = vMin[axis] - cMin[axis];
                else if (cMax[axis] < vMax[axis]) offset[axis] = vMax[axis] - cMax[axis];
            }
            return offset;
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (!m_Horizontal) position.x = m_Content.anchoredPosition.x;
            if (!m_Vertical) position.y = m_Content.anchoredPosition.y;
            if (position != m_Content.anchoredPosition) m_Content.anchoredPosition = position;
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out m_PointerStartLocalCursor);
            m_ContentStartPosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Dragging = false;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            Vector2 local;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out local);
            Vector2 position = m_ContentStartPosition + (local - m_PointerStartLocalCursor);
            Vector2 offset = CalculateOffset(position - m_Content.anchoredPosition);
            position += offset;
            if (m_MovementType == MovementType.Elastic)
            {
                Vector2 viewSize = viewRect.rect.size;
                for (int axis = 0; axis < 2; axis++)
                    if (offset[axis] != 0f) position[axis] -= RubberDelta(offset[axis], viewSize[axis]);
            }
            SetContentAnchoredPosition(position);
        }

        static float RubberDelta(float overStretching, float viewSize)
        {
            return (1f - 1f / (Mathf.Abs(overStretching) * 0.55f / viewSize + 1f)) * viewSize * Mathf.Sign(overStretching);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_HorizontalScrollbar != null) { m_HListener = v => SetNormalizedPosition(v, 0); m_HorizontalScrollbar.onValueChanged.AddListener(m_HListener); }
            if (m_VerticalScrollbar != null) { m_VListener = v => SetNormalizedPosition(v, 1); m_VerticalScrollbar.onValueChanged.AddListener(m_VListener); }
        }

        protected override void OnDisable()
        {
            if (m_HorizontalScrollbar != null && m_HListener != null) m_HorizontalScrollbar.onValueChanged.RemoveListener(m_HListener);
            if (m_VerticalScrollbar != null && m_VListener != null) m_VerticalScrollbar.onValueChanged.RemoveListener(m_VListener);
            m_Dragging = false;
            m_Velocity = Vector2.zero;
            base.OnDisable();
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null) return;
            float dt = Time.unscaledDeltaTime;
            Vector2 offset = CalculateOffset(Vector2.zero);
            if (!m_Dragging && (offset != Vector2.zero || m_Velocity != Vector2.zero))
            {
                Vector2 position = m_Content.anchoredPosition;
                for (int axis = 0; axis < 2; axis++)
                {
                    if (m_MovementType == MovementType.Elastic && offset[axis] != 0f)
                    {
                        // The elastic pull-back moves a fixed fraction dt/elasticity of the
                        // overshoot each frame and zeroes velocity. Unity uses Mathf.SmoothDamp
                        // here and keeps the damped speed as the velocity.
                        position[axis] += offset[axis] * Mathf.Min(1f, dt / Mathf.Max(m_Elasticity, 0.0001f));
                        m_Velocity[axis] = 0f;
                    }
                    else if (m_Inertia)
                    {
                        m_Velocity[axis] *= Mathf.Pow(m_DecelerationRate, dt);
                        if (Mathf.Abs(m_Velocity[axis]) < 1f) m_Velocity[axis] = 0f;
                        position[axis] += m_Velocity[axis] * dt;
                    }
                    else m_Velocity[axis] = 0f;
                }
                if (m_MovementType == MovementType.Clamped)
                    position += CalculateOffset(position - m_Content.anchoredPosition);
                SetContentAnchoredPosition(position);
            }
            if (m_Dragging && m_Inertia && dt > 0f)
            {
                Vector2 newVelocity = (m_Content.anchoredPosition - m_PrevPosition) / dt;
                m_Velocity = Vector2.Lerp(m_Velocity, newVelocity, dt * 10f);
            }
            Vector2 now = m_Content.anchoredPosition;
            // The scrollbars and onValueChanged update only when the content's anchored position
            // changes. Unity also updates them when the view or content bounds change.
            if (now != m_PrevPosition)
            {
                Vector2 n = normalizedPosition;
                if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.Set(n.x, false);
                if (m_VerticalScrollbar != null) m_VerticalScrollbar.Set(n.y, false);
                m_OnValueChanged.Invoke(n);
                m_PrevPosition = now;
            }
        }
    }
}
