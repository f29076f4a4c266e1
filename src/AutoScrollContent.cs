/*
 * Lets a selectable content block scroll its parent ScrollRectEx under keyboard or gamepad
 * navigation before passing selection on. On an up or down move, OnMove maps the block's corners
 * into the scroll area's space. While the block still overhangs that edge, the move scrolls by a
 * fixed step. Once the block fits, selection goes to the navigation neighbour.
 */
using Collection = System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AutoScrollContent : Selectable {
    public ScrollRectEx scrollRectParent;

    Vector2 scrollContentSizeDelta;
    /// <summary>
    /// These corner arrays are allocated once and refilled on every move.
    /// </summary>
    private Vector3[] textRectWorldCorners = new Vector3[4];		// text area world corners
    private Vector3[] textRectLocalCorners = new Vector3[4];		// text area local corners related to the scroll area
    private Vector3[] scrollRectLocalCorners = new Vector3[4];		// scroll area local corners
    /// <summary>
    /// Scroll step in content units. It is divided by the content height to give a normalized step,
    /// so 200 on content 1000 high moves the position by 0.2.
    /// </summary>
    float scrollSpeed = 200f;

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        Debug.Log("OnSelect: " + eventData.selectedObject.name);
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        base.OnDeselect(eventData);
        Debug.Log("OnDeselect: " + eventData.selectedObject.name);
    }

    public override void OnMove(AxisEventData eventData)
    {
        // Without a parent scroll area every move is ignored, including left and right.
        if (scrollRectParent == null) {
            return;
        }

        RectTransform scrollRT = (RectTransform)scrollRectParent.transform;
        RectTransform textRT = (RectTransform)transform;
        
        scrollContentSizeDelta = scrollRectParent.content.sizeDelta;

        textRT.GetWorldCorners(textRectWorldCorners);

        // World corners arrive as bottom-left, top-left, top-right, bottom-right. Converting them
        // into the scroll area's local space makes them directly comparable with its local
        // corners.
        textRectLocalCorners[0] = scrollRT.InverseTransformPoint(textRectWorldCorners[0]);
        textRectLocalCorners[1] = scrollRT.InverseTransformPoint(textRectWorldCorners[1]);
        textRectLocalCorners[2] = scrollRT.InverseTransformPoint(textRectWorldCorners[2]);
        textRectLocalCorners[3] = scrollRT.InverseTransformPoint(textRectWorldCorners[3]);
        scrollRT.GetLocalCorners(scrollRectLocalCorners);

        float currentRowHeight = Mathf.Abs(textRectLocalCorners[0].y - textRectLocalCorners[1].y);

        float diffTop = scrollRectLocalCorners[1].y - textRectLocalCorners[1].y;
        // A positive diffBottom means the block's bottom edge lies below the visible bottom. A
        // negative diffTop means its top lies above the visible top. The 1-unit margin keeps tiny
        // gaps from triggering a scroll.
        float diffBottom = scrollRectLocalCorners[0].y - textRectLocalCorners[0].y;

        if (eventData.moveDir == MoveDirection.Down)
        {
            if (diffBottom > 1f)
            {
                // Lowers the normalized position by one step, so repeated Down moves keep
                // scrolling until the bottom edge fits.
                scrollRectParent.ScrollToVertical(scrollRectParent.verticalNormalizedPosition - (scrollSpeed / scrollContentSizeDelta.y));
            }
            else if (navigation.selectOnDown != null)
            {
                navigation.selectOnDown.Select();
            }
        }
        else if (eventData.moveDir == MoveDirection.Up)
        {
            if (diffTop < (-1f))
            {
                scrollRectParent.ScrollToVertical(scrollRectParent.verticalNormalizedPosition + (scrollSpeed / scrollContentSizeDelta.y));
            }
            else if (navigation.selectOnUp != null)
            {
                navigation.selectOnUp.Select();
            }
        }
        else if (eventData.moveDir == MoveDirection.Left)
        {
            if (navigation.selectOnLeft != null)
            {
                navigation.selectOnLeft.Select();
            }
        }
        else if (eventData.moveDir == MoveDirection.Right)
        {
            if (navigation.selectOnRight != null)
            {
                navigation.selectOnRight.Select();
            }
        }
    }
}
