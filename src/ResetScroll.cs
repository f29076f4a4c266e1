/*
 * Each time it is enabled, scrolls the linked ScrollRectEx vertically to position 1.
 */
using UnityEngine;

public class ResetScroll : MonoBehaviour {
    public ScrollRectEx scrollRect;

    void OnEnable() {
        scrollRect.ScrollToVertical(1f);
    }
}
