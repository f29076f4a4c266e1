/*
 * Scrolls horizontally between pages, where page i of n sits at normalized position i/(n-1). A
 * drag end rounds the current position to the nearest page index and calls ScrollTo. ScrollTo
 * clamps the index, stores the target and raises onScrollTo. Update then eases toward the target
 * until it arrives, and a new drag cancels the easing.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A horizontal scroll view whose content children are pages side by side. It snaps to the
/// nearest page when a drag ends and tells listeners which page it scrolled to.
/// </summary>
public class DrumScroller : ScrollRect
{
    private const float snapTime = 0.25f;

    [NonSerialized]
    public int currentIndex;

    public event Action onScrollTo;

    protected float _targetPosition;
    protected bool _snapping;

    public RectTransform[] children
    {
        get
        {
            RectTransform[] result = new RectTransform[content.childCount];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = (RectTransform)content.GetChild(i);
            }
            return result;
        }
    }

    public int childCount
    {
        get { return content.childCount; }
    }

    public float getFloatIndexX()
    {
        // With 5 pages, position 0.6 gives 0.6 * 4 = 2.4. The Max keeps the result at 0 when there
        // are no pages.
        return horizontalNormalizedPosition * Mathf.Max(0, childCount - 1);
    }

    public void ScrollTo(int index)
    {
        ScrollTo(index, false);
    }

    public void ScrollTo(int index, bool immediate)
    {
        int last = Mathf.Max(0, childCount - 1);
        currentIndex = Mathf.Clamp(index, 0, last);
        // Index 3 of 5 pages gives 3 / 4 = 0.75. With one page or none, this yields 0 instead of
        // dividing by zero.
        _targetPosition = last > 0 ? (float)currentIndex / last : 0;
        // Clears the drag inertia, so leftover velocity does not pull against the snap.
        StopMovement();

        if (immediate)
        {
            _snapping = false;
            horizontalNormalizedPosition = _targetPosition;
        }
        else
        {
            _snapping = true;
        }

        if (onScrollTo != null)
        {
            onScrollTo();
        }
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        _snapping = false;
        base.OnBeginDrag(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        // A float index of 2.4 rounds to page 2.
        ScrollTo(Mathf.RoundToInt(getFloatIndexX()));
    }

    protected virtual void Update()
    {
        if (!_snapping)
        {
            return;
        }
        // Unscaled, so the menu still snaps while the game is paused.
        horizontalNormalizedPosition = Mathf.MoveTowards(horizontalNormalizedPosition, _targetPosition, Time.unscaledDeltaTime / snapTime);
        // Ending on exact equality works because MoveTowards returns the target once the remaining
        // distance fits in one step.
        if (horizontalNormalizedPosition == _targetPosition)
        {
            _snapping = false;
        }
    }
}
