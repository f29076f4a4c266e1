// Stand-in for Unity's UnityEngine.UI LayoutGroup, HorizontalLayoutGroup, ILayoutElement, LayoutUtility and UnityEngine.RectOffset: layout inputs kept, custom groups laid out when dirty.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;

        public RectOffset() { }

        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }
}

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
    }

    public static class LayoutUtility
    {
        public static float GetMinSize(RectTransform rect, int axis) { return axis == 0 ? Get(rect, e => e.minWidth) : Get(rect, e => e.minHeight); }

        public static float GetPreferredSize(RectTransform rect, int axis)
        {
            return axis == 0 ? Mathf.Max(Get(rect, e => e.minWidth), Get(rect, e => e.preferredWidth))
                : Mathf.Max(Get(rect, e => e.minHeight), Get(rect, e => e.preferredHeight));
        }

        public static float GetFlexibleSize(RectTransform rect, int axis) { return axis == 0 ? Get(rect, e => e.flexibleWidth) : Get(rect, e => e.flexibleHeight); }

        // The highest-priority elements on the object decide; negative values are unset (0).
        static float Get(RectTransform rect, Func<ILayoutElement, float> property)
        {
            if (rect == null) return 0f;
            float value = 0f;
            int maxPriority = int.MinValue;
            foreach (ILayoutElement e in rect.GetComponents<ILayoutElement>())
            {
                if (e is Behaviour b && !b.isActiveAndEnabled) continue;
                int priority = e.layoutPriority;
                if (priority < maxPriority) continue;
                float v = property(e);
                if (v < 0f) continue;
                if (priority > maxPriority) { maxPriority = priority; value = v; }
                else if (v > value) value = v;
            }
            return value;
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        Vector2 m_TotalMinSize, m_TotalPreferredSize, m_TotalFlexibleSize;
        readonly List<RectTransform> m_RectChildren = new List<RectTransform>();
        bool m_Rebuilding;

        protected LayoutGroup() { }

        public RectOffset padding { get { return m_Padding; } set { SetProperty(ref m_Padding, value); } }
        public TextAnchor childAlignment { get { return m_ChildAlignment; } set { SetProperty(ref m_ChildAlignment, value); } }
        protected RectTransform rectTransform { get { return transform as RectTransform; } }
        protected List<RectTransform> rectChildren { get { return m_RectChildren; } }

        public virtual void CalculateLayoutInputHorizontal()
        {
            m_RectChildren.Clear();
            for (int i = 0; i < transform.childCount; i++)
            {
                var rt = transform.GetChild(i) as RectTransform;
                if (rt != null && rt.gameObject.activeInHierarchy) m_RectChildren.Add(rt);
            }
        }

        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        public virtual float minWidth { get { return GetTotalMinSize(0); } }
        public virtual float preferredWidth { get { return GetTotalPreferredSize(0); } }
        public virtual float flexibleWidth { get { return GetTotalFlexibleSize(0); } }
        public virtual float minHeight { get { return GetTotalMinSize(1); } }
        public virtual float preferredHeight { get { return GetTotalPreferredSize(1); } }
        public virtual float flexibleHeight { get { return GetTotalFlexibleSize(1); } }
        public virtual int layoutPriority { get { return 0; } }

        protected float GetTotalMinSize(int axis) { return m_TotalMinSize[axis]; }
        protected float GetTotalPreferredSize(int axis) { return m_TotalPreferredSize[axis]; }
        protected float GetTotalFlexibleSize(int axis) { return m_TotalFlexibleSize[axis]; }

        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            float requiredSpace = requiredSpaceWithoutPadding + (axis == 0 ? padding.horizontal : padding.vertical);
            float surplus = rectTransform.rect.size[axis] - requiredSpace;
            float alignment = axis == 0 ? ((int)childAlignment % 3) * 0.5f : ((int)childAlignment / 3) * 0.5f;
            return (axis == 0 ? padding.left : padding.top) + surplus * alignment;
        }

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            m_TotalMinSize[axis] = totalMin;
            m_TotalPreferredSize[axis] = totalPreferred;
            m_TotalFlexibleSize[axis] = totalFlexible;
        }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null) return;
            // Unity also records the child as driven by the group through a
            // DrivenRectTransformTracker; here the child is placed without that record.
            rect.SetInsetAndSizeFromParentEdge(axis == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Top, pos, size);
        }

        protected void SetProperty<T>(ref T currentValue, T newValue)
        {
            if ((currentValue == null && newValue == null) || (currentValue != null && currentValue.Equals(newValue))) return;
            currentValue = newValue;
            SetDirty();
        }

        // Unity lays out before drawing; here the layout runs at once.
        protected void SetDirty()
        {
            // A property change made while this group is already laying itself out is dropped
            // here, where Unity would queue another rebuild.
            if (!IsActive() || m_Rebuilding) return;
            m_Rebuilding = true;
            try
            {
                CalculateLayoutInputHorizontal();
                SetLayoutHorizontal();
                CalculateLayoutInputVertical();
                SetLayoutVertical();
            }
            finally { m_Rebuilding = false; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetDirty();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();
            SetDirty();
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;

        public float spacing { get { return m_Spacing; } set { SetProperty(ref m_Spacing, value); } }
    }

    // State only: children keep the places the scripts or the prefab give them.
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected HorizontalLayoutGroup() { }

        public override void CalculateLayoutInputVertical() { }
        public override void SetLayoutHorizontal() { }
        public override void SetLayoutVertical() { }
    }
}
