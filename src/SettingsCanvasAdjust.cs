/*
 * Lays out the drum scroller's pages side by side, each as wide as the settings canvas. The layout
 * runs on Awake and again whenever this rect's size changes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SettingsCanvasAdjust: UIBehaviour {

    public DrumScroller settingsScreenScroll;
    public RectTransform settingCanvasTransform;

    protected override void Awake() {
        base.Awake();
        UpdateCanvas();
    }

    public void UpdateCanvas() {
        var w = settingCanvasTransform.sizeDelta.x;
        var halfW = w * 0.5f;
        //container width
        var maxX = w * (settingsScreenScroll.childCount - 1);
        //container half width
        var halfX = maxX * 0.5f;

        var content = settingsScreenScroll.content;
        content.offsetMin = new Vector2(0f, content.offsetMin.y);
        // The content spans childCount - 1 page widths to the right of its left edge.
        content.offsetMax = new Vector2(maxX, content.offsetMax.y);

        for (int i=0; i<settingsScreenScroll.childCount; i++)
        {
            var child = settingsScreenScroll.children[i];
            child.localScale = Vector3.one;
            child.offsetMin = new Vector2(0f, 0f);
            child.offsetMax = new Vector2(w, 0f);
            // Pages are centred on the content: w 800 with 3 pages gives maxX 1600 and halfX 800,
            // so the pages sit at -800, 0 and 800.
            child.anchoredPosition = new Vector2((-halfX) + i*w, 0f);
        }
    }

    protected override void OnRectTransformDimensionsChange() {
        base.OnRectTransformDimensionsChange();
        UpdateCanvas();
    }
}
