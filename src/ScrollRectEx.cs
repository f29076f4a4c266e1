using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A vertical scroll view that can scroll an item into view.
/// </summary>
public class ScrollRectEx : ScrollRect
{
    /// <summary>
    /// Centres the target in the viewport as far as the content allows.
    /// </summary>
    public void ScrollToVertical(RectTransform target)
    {
        RectTransform view = viewport != null ? viewport : (RectTransform)transform;
        float scrollable = content.rect.height - view.rect.height;
        if (scrollable <= 0)
        {
            ScrollToVertical(1f);
            return;
        }
        // Distance of the target's centre below the content's top edge.
        float depth = content.rect.yMax - content.InverseTransformPoint(target.position).y;
        ScrollToVertical(1f - (depth - view.rect.height * 0.5f) / scrollable);
    }

    public void ScrollToVertical(float normalizedPosition)
    {
        StopMovement();
        verticalNormalizedPosition = Mathf.Clamp01(normalizedPosition);
    }
}
