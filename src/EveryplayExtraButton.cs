/*
 * Each frame, sets up the face-camera button from the global Everyplay setting. When the setting
 * is on, the button shows the head icon, overlays disabledImage while no face-camera session runs,
 * and stays clickable. When it is off, the button is greyed to half alpha and Click does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using SVGImporter;

public class EveryplayExtraButton : MonoBehaviour {

    public Button button;
    public VrSVGImage thumbnail, disabledImage;
    public VrSVGAsset headIcon, micIcon;
    public CanvasGroup canvasGroup;

    void Update() {

        if (SaveManager.globalSettings.useEveryPlay) {

            disabledImage.enabled = !EveryplayManager.instance.faceCameraRunning;
            thumbnail.enabled = true;
            thumbnail.vectorGraphics = headIcon;
            button.interactable = true;

        } else {

            disabledImage.enabled = false;
            thumbnail.enabled = false;
            button.interactable = false;

        }

        if (button.interactable) {

            canvasGroup.alpha = 1;

        } else {

            canvasGroup.alpha = 0.5f;

        }

    }

    public void Click() {

        if (SaveManager.globalSettings.useEveryPlay) {

            EveryplayManager.instance.switchFaceCamera();

        }

    }

}
