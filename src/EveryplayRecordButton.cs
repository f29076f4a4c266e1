/*
 * Shows a record or a stop image according to ScreenControl.isRecording, refreshed every frame.
 * Clicks go to ScreenControl.switchRecording.
 */
using UnityEngine;
using UnityEngine.UI;

using SVGImporter;

public class EveryplayRecordButton : MonoBehaviour {

    public
        ScreenControl screenControl;
    public Button button;
    public VrSVGImage recordImage, stopImage;

    // Use this for initialization
    void Start () {
        button.onClick.AddListener(switchRecording);
    }

    void OnDestroy() {
        button.onClick.RemoveAllListeners();
    }

    void Update() {
        refreshImage();
    }

    public void refreshImage() {
        
        if (screenControl.isRecording())
        {
            recordImage.enabled = false;
            stopImage.enabled = true;
        } else {
            recordImage.enabled = true;
            stopImage.enabled = false;
        }
        

    }

    public void switchRecording() {
        screenControl.switchRecording();

        // The image is refreshed at once, so it flips in the same frame as the click rather than
        // on the next Update.
        refreshImage();

    }

}
