/*
 * A uGUI layout group that sets children along x at even steps and alternately above and below on
 * y. The CalculateLayoutInput passes sum child sizes along x and take the largest on y.
 * SetLayoutHorizontal then places each child finalSpacing after the last, all size units wide.
 * SetLayoutVertical gives each child a height from its layout sizes and an offset that flips sign
 * with the child's index and grows with the child count.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZigZagLayoutGroup : LayoutGroup
{
    [SerializeField] protected float m_Spacing;
    public float size = 80;
    [SerializeField] protected float m_zigZag = 100;

    [SerializeField] protected bool m_ChildForceExpandWidth = true;
    [SerializeField] protected bool m_ChildForceExpandHeight = true;

    protected ZigZagLayoutGroup() { }

    public float zigZag { get { return m_zigZag; } set { SetProperty<float>(ref m_zigZag, value); } }
    public float spacing { get { return m_Spacing; } set { SetProperty<float>(ref m_Spacing, value); } }
    public bool childForceExpandWidth { get { return m_ChildForceExpandWidth; } set { SetProperty<bool>(ref m_ChildForceExpandWidth, value); } }
    public bool childForceExpandHeight { get { return m_ChildForceExpandHeight; } set { SetProperty<bool>(ref m_ChildForceExpandHeight, value); } }

    public override void CalculateLayoutInputHorizontal()
    {
        base.CalculateLayoutInputHorizontal();
        CalcAlongAxis(0, false);
    }

    public override void CalculateLayoutInputVertical()
    {
        CalcAlongAxis(1, false);
    }

    public override void SetLayoutHorizontal()
    {
        SetChildrenAlongAxis(0, false);
    }

    public override void SetLayoutVertical()
    {
        SetChildrenAlongAxis(1, false);
    }

    /// <summary>
    /// Spreads the children evenly across the inner width, so the first and last child touch the
    /// padding; a single child divides by one.
    /// </summary>
    private float finalSpacing { get { return (rectTransform.rect.width - padding.left - padding.right - size) / Mathf.Max(transform.childCount - 1, 1); } }

    protected void CalcAlongAxis(int axis, bool isVertical)
    {
        float combinedPadding = (axis == 0 ? padding.horizontal : padding.vertical);
        float totalMin = combinedPadding;
        float totalPreferred = combinedPadding;
        float totalFlexible = 0;

        // With isVertical false, axis 0 sums children as a row and axis 1 takes the largest child.
        bool alongOtherAxis = (isVertical ^ (axis == 1));
        for (int i = 0; i < rectChildren.Count; i++)
        {
            RectTransform child = rectChildren[i];
            float min, preferred, flexible;
            min = LayoutUtility.GetMinSize(child, axis);
            preferred = LayoutUtility.GetPreferredSize(child, axis);
            flexible = LayoutUtility.GetFlexibleSize(child, axis);

            // Force-expand gives every child at least 1 flexible, so with any children the total
            // flexible is non-zero.
            if ((axis == 0 ? childForceExpandWidth : childForceExpandHeight))
            {
                flexible = Mathf.Max(flexible, 1);
            }

            if (alongOtherAxis)
            {
                totalMin = Mathf.Max(min + combinedPadding, totalMin);
                totalPreferred = Mathf.Max(preferred + combinedPadding, totalPreferred);
                totalFlexible = Mathf.Max(flexible, totalFlexible);
            }
            else
            {
                // finalSpacing is added after every child and the surplus one removed below; e.g.
                // 3 children with min 80 and finalSpacing 100 give 80·3 + 100·2 = 440 plus
                // padding.
                totalMin += min + finalSpacing;
                totalPreferred += preferred + finalSpacing;

                // Increment flexible size with element's flexible size.
                totalFlexible += flexible;
            }

        }

        // Removes the spacing added after the last child.
        if (!alongOtherAxis && rectChildren.Count > 0)
        {
            totalMin -= finalSpacing;
            totalPreferred -= finalSpacing;
        }
        // Preferred is never reported below min.
        totalPreferred = Mathf.Max(totalMin, totalPreferred);
        SetLayoutInputForAxis(totalMin, totalPreferred, totalFlexible, axis);
    }

    protected void SetChildrenAlongAxis(int axis, bool isVertical)
    {
        // This local shadows the size field, which is reached below as this.size.
        float size = rectTransform.rect.size[axis];
        bool alongOtherAxis = (isVertical ^ (axis == 1));
        float innerSize = size - (axis == 0 ? padding.horizontal : padding.vertical);


        float count = rectChildren.Count;
        //If none
        float scale = 0;
        float setSize = size;
        if( count != 0 )
        {
            // scale ends up as count / 100, so the zigzag amplitude grows with the child count,
            // e.g. 4 children and zigZag 100 give 4.
            scale = 100 / count;
        }
        // With no children scale stays 0 and the inversion is skipped.
        if( scale != 0)
        {
            scale = 1 / scale;
        }

        if (alongOtherAxis)
        { 
            for (int i = 0; i < count; i++)
            {
                RectTransform child = rectChildren[i];
                float min, preferred, flexible;
                min = LayoutUtility.GetMinSize(child, axis);
                preferred = LayoutUtility.GetPreferredSize(child, axis);
                flexible = LayoutUtility.GetFlexibleSize(child, axis);

                if ((axis == 0 ? childForceExpandWidth : childForceExpandHeight))
                {
                    flexible = Mathf.Max(flexible, 1);
                }

                // With flexible size, e.g. forced by childForceExpandHeight, the height is the
                // inner height inside the padding, raised to min if smaller and capped at the full
                // height.
                float itemSize = Mathf.Clamp(innerSize, min, flexible > 0 ? size : preferred);
                float itemBottom = scale * m_zigZag;
                // Vertical positions count from the top, so even-indexed children sit itemBottom
                // above the top edge and odd ones itemBottom below it; e.g. 4 children and zigZag
                // 100 give -4, 4, -4, 4.
                float itemOffset = ( -1 + (i % 2) * 2 ) * itemBottom;
                SetChildAlongAxis(child, axis, itemOffset, itemSize);
            }
        }
        else
        {
            float pos = (axis == 0 ? padding.left : padding.top);

            // GetStartOffset moves the start according to childAlignment only when there is room
            // to spare and no flexible width, so only with childForceExpandWidth off.
            if (GetTotalFlexibleSize(axis) == 0 && GetTotalPreferredSize(axis) < size)
                pos = GetStartOffset(axis, GetTotalPreferredSize(axis) - (axis == 0 ? padding.horizontal : padding.vertical));

            float minMaxLerp = 0;
            if (GetTotalMinSize(axis) != GetTotalPreferredSize(axis))
                minMaxLerp = Mathf.Clamp01((size - GetTotalMinSize(axis)) / (GetTotalPreferredSize(axis) - GetTotalMinSize(axis)));

            float sizeScaling = 0;
            float setSizeScaling = 0;
            if (size > GetTotalPreferredSize(axis) && GetTotalFlexibleSize(axis) > 0)
            {
                sizeScaling = (size - GetTotalPreferredSize(axis)) / GetTotalFlexibleSize(axis);
            }

            for (int i = 0; i < rectChildren.Count; i++)
            {
                RectTransform child = rectChildren[i];
                float min, preferred, flexible, itemSize, setItemSize;

                min = LayoutUtility.GetMinSize(child, axis);
                preferred = LayoutUtility.GetPreferredSize(child, axis);
                flexible = LayoutUtility.GetFlexibleSize(child, axis);

                if ((axis == 0 ? childForceExpandWidth : childForceExpandHeight))
                    flexible = Mathf.Max(flexible, 1);

                //Take the prefered size in case there's more preferred size then size or the minimum is bigger than size
                //Set the size to the maximum otherwise (No Prefereced size for the item!)
                itemSize = Mathf.Lerp(min, Mathf.Max(min, preferred), minMaxLerp);
                //If theres's flexible size, take max, otherwise the preferred.
                itemSize += (flexible > 0 ? sizeScaling : 0);
                // The computed size is overridden here: every child is set to the size field's
                // units along the row, the width finalSpacing leaves the last child.
                itemSize = this.size;
                setItemSize = setSize;

                SetChildAlongAxis(child, axis, pos, itemSize);

                // Positions step by finalSpacing from the start; e.g. width 500, no padding, size
                // 80 and 6 children step 84, placing the last at 420 so it ends at 500.
                pos = pos + finalSpacing;
            }
        }
    }
}
