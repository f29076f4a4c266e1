/*
 * Labels the button FB Login or FB Logout from the current Facebook state and passes presses to
 * ScreenControl.
 */
using UnityEngine;
using UnityEngine.UI;

using SVGImporter;

public class FacebookButton : MonoBehaviour {

    public ScreenControl screenControl;
    public Button button;
    public Text buttonText;

    void Start () {
        button.onClick.AddListener(onButtonPress);

        refreshImage();
        screenControl.OnScreenEnabled += refreshImage;
    }

    void OnDestroy() {
        button.onClick.RemoveAllListeners();
    }

    public void refreshImage() {
		
        if (FacebookManager.isFacebookLoggedIn()) {
            buttonText.text = "FB Logout";
        } else {
            buttonText.text = "FB Login";
        }

    }

    public void onButtonPress() {
        screenControl.facebookButtonPress(this);

        // The label is refreshed at once. If FacebookManager holds this button, it refreshes the
        // label again as its asynchronous steps finish.
        refreshImage();
    }


}
