/*
 * While enabled, listens for the CanvasControl's scroll events and selects the tab button whose
 * array index matches the screen number scrolled to.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollSelector : MonoBehaviour {
    public CanvasControl canvasControl;
    public Button[] tabButtons;

    void OnEnable() {
        canvasControl.onScrolledToCanvas += onScrolledToCanvas;
    }
    
    void OnDisable() {
        canvasControl.onScrolledToCanvas -= onScrolledToCanvas;
    }

    private void onScrolledToCanvas(int screen) {
        tabButtons[screen].Select();
    }

}
