/*
 * Makes the share button interactable at full alpha only once EveryplayManager reports a
 * recording, and dims it to half alpha otherwise. A click opens the Everyplay sharing dialog.
 */
using UnityEngine;
using UnityEngine.UI;

using SVGImporter;

public class EveryplayShareButton : MonoBehaviour {

    public Button button;
    public CanvasGroup canvasGroup;

    void Update() {

        button.interactable = EveryplayManager.instance.recordedSomething;

        if (button.interactable) {

            canvasGroup.alpha = 1;

        } else {

            canvasGroup.alpha = 0.5f;

        }

    }

    public void Click() {
        EveryplayManager.instance.shareRecording();
    }

}
