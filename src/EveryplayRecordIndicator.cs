/*
 * Blinks a REC image while ScreenControl reports recording and hides it otherwise. The screen's
 * enable and disable events turn this component, and so its Update, on and off.
 */
using UnityEngine;

using SVGImporter;

public class EveryplayRecordIndicator : MonoBehaviour {

    protected const float period = 1.0f;
    public 
        ScreenControl screenControl;
    public VrSVGImage recImage;

    protected bool recording;
    protected float lastSwitchTime;

    // Use this for initialization
    void Start () {

        recImage.enabled = false;

        screenControl.OnScreenEnabled += OnCanvasEnable;
        screenControl.OnScreenDisabled += OnCanvasDisable;

    }

    void Update() {

        if (!screenControl.isRecording()) {
            recImage.enabled = false;
            return;
        }
            
        refreshImage();
    }

    public void OnCanvasEnable() {
        this.enabled = true;
    }

    public void OnCanvasDisable() {
        this.enabled = false;
    }

    public void refreshImage() {

        // Unscaled time keeps the blink going while timeScale is zero. With a 1 second period,
        // time 3.2 gives 0.2 and the image shows, while time 3.7 gives 0.7 and it hides.
        float t = Mathf.Repeat(Time.unscaledTime, period);
        recImage.enabled = (t/period)<0.5f;
    }

}
