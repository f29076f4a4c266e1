/*
 * On Awake, widens the panel to count times the screen width while keeping its height; count 3 at
 * width 1920 gives 5760.
 */
using UnityEngine;

public class PanelSizer : MonoBehaviour {
    public RectTransform trans;
    public int count;

    void Awake() {
        trans.sizeDelta = new Vector2(count * Screen.width,trans.sizeDelta.y);
    }
}
