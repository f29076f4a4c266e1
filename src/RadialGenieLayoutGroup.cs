/*
 * A uGUI layout group that sets children on a circle round the rect's centre. Child i sits at i
 * times spacing degrees past angle plus angleOffset, with x from the sine and y from the cosine.
 * It is size units times scaleCurve across, the curve sampled by how far that angle lies from
 * scaledAngle. The CalculateLayoutInput passes report sizes as if the children formed a row, and
 * the SetLayout passes place each axis on its own from the same angles.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Layout child elements in instantaneously on a radial line with spacing.
/// </summary>
public class RadialGenieLayoutGroup : LayoutGroup
{
    const float PI2 = 2 * Mathf.PI;

    [SerializeField] protected float m_Spacing;
    [SerializeField] protected float m_angle;
    [SerializeField] protected float m_angleOffset;
    [SerializeField] protected float m_scaledAngle;
    [SerializeField] protected float m_size = 100;
    [SerializeField] protected float m_radius = 100;

    public AnimationCurve scaleCurve = AnimationCurve.Linear(0,1,1,1);

    protected RadialGenieLayoutGroup() { }

    /// <summary>
    /// Setters go through SetProperty, which ignores equal values and otherwise marks the layout
    /// for rebuild.
    /// </summary>
    public float size { get { return m_size; } set { SetProperty<float>(ref m_size, value); } }
    public float radius { get { return m_radius; } set { SetProperty<float>(ref m_radius, value); } }
    public float spacing { get { return m_Spacing; } set { SetProperty<float>(ref m_Spacing, value); } }
    public float angle { get { return m_angle; } set { SetProperty<float>(ref m_angle, value); } }
    public float angleOffset { get { return m_angleOffset; } set { SetProperty<float>(ref m_angleOffset, value); } }
    public float scaledAngle { get { return m_scaledAngle; } set { SetProperty<float>(ref m_scaledAngle, value); } }

    public override void CalculateLayoutInputHorizontal()
    {
        // The base call rebuilds rectChildren, which the later passes all read, so it has to come
        // first.
        base.CalculateLayoutInputHorizontal();
        CalcAlongAxis(0, false);
    }

    public override void CalculateLayoutInputVertical()
    {
        CalcAlongAxis(1, false);
    }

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

            if (alongOtherAxis)
            {
                totalMin = Mathf.Max(min + combinedPadding, totalMin);
                totalPreferred = Mathf.Max(preferred + combinedPadding, totalPreferred);
                totalFlexible = Mathf.Max(flexible, totalFlexible);
            }
            else
            {
                totalMin += min + finalSpacing;
                totalPreferred += preferred + finalSpacing;

                // Increment flexible size with element's flexible size.
                totalFlexible += flexible;
            }
        }

        // Removes the one spacing added after the last child.
        if (!alongOtherAxis && rectChildren.Count > 0)
        {
            totalMin -= finalSpacing;
            totalPreferred -= finalSpacing;
        }
        totalPreferred = Mathf.Max(totalMin, totalPreferred);
        SetLayoutInputForAxis(totalMin, totalPreferred, totalFlexible, axis);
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
    /// With a single child the divisor is one.
    /// </summary>
    private float finalSpacing { get { return (rectTransform.rect.width - padding.left - padding.right - m_size) / Mathf.Max(transform.childCount - 1, 1); } }
    public void Rotate(float angle)
    {
        // Goes through the angle property, so each call that changes the value triggers a
        // relayout.
        this.angle = angle;
    }

    protected void SetChildrenAlongAxis(int axis, bool isVertical)
    {
        float count = rectChildren.Count;
        if (count == 0)
            return;

        float size = rectTransform.rect.size[axis];
        bool alongOtherAxis = (isVertical ^ (axis == 1));

        // One child gives div 0, so its offset stays 0 and it sits at the base rotation.
        float div = Mathf.Clamp(count - 1, 0, int.MaxValue);
        // fullAngle is the arc from the first to the last child in radians; e.g. 4 children at
        // spacing 30 give 90°, placing them at 0, 30, 60 and 90 degrees past the rotation.
        float fullAngle = div * (m_Spacing / 360) * PI2;

        float setSize = (size) / count;
        float offset = 0;
        float itemOffset = 0;
        float itemSize = 0;
        float realSize = 0;

        float rotation = (m_angle + m_angleOffset) * Mathf.Deg2Rad;
        float coneAngle = m_scaledAngle * Mathf.Deg2Rad;


        // With isVertical false this branch is the vertical pass, so y uses the cosine.
        if(alongOtherAxis)
        {
            for (int i = 0; i < count; i++)
            {
                if (div != 0)
                {
                    offset = i / div * fullAngle;
                }
                itemOffset = offset + rotation;
                // difference is 0 where the child's angle meets scaledAngle and 1 directly
                // opposite; the default flat curve keeps every child at full size.
                float difference = Mathf.Abs(Maths.DeltaAngleRad(coneAngle, itemOffset) / Mathf.PI); 
                // m_size and m_radius are in units, so the default 100 gives children 100 units
                // across on a circle of radius 100 round the rect's centre.
                realSize = m_size * scaleCurve.Evaluate(difference);
                RectTransform child = rectChildren[i];
                // Vertical positions count down from the top edge, so angle 0 centres the child
                // radius units below the rect's centre.
                float pos = size * 0.5f + Mathf.Cos(itemOffset) * m_radius - realSize*0.5f;
                SetChildAlongAxis(child, axis, pos, realSize);
            }
        } else
        {
            for (int i = 0; i < count; i++)
            {
                if (div != 0)
                {
                    offset = i / div * fullAngle;
                }
                itemOffset = offset + rotation; 
                float difference = Mathf.Abs(Maths.DeltaAngleRad(coneAngle, itemOffset) / Mathf.PI); 
                realSize = m_size * scaleCurve.Evaluate(difference);

                itemSize = realSize;
                RectTransform child = rectChildren[i];
                // x uses the sine, so angle 0 centres the child horizontally and 90 degrees moves
                // it radius units right.
                float pos = size * 0.5f + Mathf.Sin(itemOffset) * m_radius - itemSize * 0.5f;
                SetChildAlongAxis(child, axis, pos, itemSize);
            }
        }
    }
}
