/*
 * Runs the end screen, whose buttons return to the main menu, open outside pages, or share a
 * square screenshot of the current frame. Sharing first disables the buttons and waits some
 * frames. It then hides the buttons and text so they are not captured, reads the centred square
 * from the screen and shows the UI again. Finally it hands the texture to Screenshot.ShareImage
 * and re-enables the buttons.
 */
using Melderel;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class EndScreenManager : MonoBehaviour {

    const string subscribePage = "http://www.game-news.example/subscribe?utm_source=mimpidreams&utm_medium=banner&utm_campaign=subscribe";
    public const string MelderelShareText = "I just finished Melderel Dreams! #selfie #mimpidreams Play Melderel Dreams! http://bit.ly/1qlkJjq";

    public Button subscribeButton;
    public Button shareButton;
    public Button mainMenuButton;
    public Text mainText;


    /// <summary>
    /// BlackCam is hidden while this screen is up, and ClickMainMenu shows it again before
    /// switching to the menu canvas.
    /// </summary>
    void Start() {
        BlackCam.visible = false;
    }
    public void ClickMainMenu() {
        BlackCam.visible = true;
        CanvasSwitcher.instance.showMainMenu();
    }
    public void ClickSubscribe() {
        Application.OpenURL(subscribePage);
    }
    public void ClickSupport() {
        Application.OpenURL("https://www.reddit.com/r/melderel");
    }
    public void ClickShare() {
        // The buttons stay non-interactable until ShareScreenShot finishes, so repeated presses
        // cannot start overlapping captures.
        EnableButtons(false);
        StartCoroutine(ClickShareCoroutine());
    }
    IEnumerator ClickShareCoroutine() {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        StartCoroutine(ShareScreenShot(MelderelShareText));
    }

    void EnableButtons(bool value) {
        subscribeButton.interactable = value;
        shareButton.interactable = value;
        mainMenuButton.interactable = value;
    }
    void ShowButtons(bool value) {
        subscribeButton.gameObject.SetActive(value);
        shareButton.gameObject.SetActive(value);
        mainMenuButton.gameObject.SetActive(value);
        mainText.gameObject.SetActive(value);
    }

    IEnumerator ShareScreenShot(string text) {
        ShowButtons(false);
        // Two end-of-frame waits let a frame render without the hidden UI, so ReadPixels reads
        // that finished frame.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // This centres a square as tall as the screen. At 1920x1080, offsetX is (1920-1080)*0.5 =
        // 420, so pixels 420 to 1499 across are read into a 1080x1080 texture.
        float offsetX = (Screen.width-Screen.height)*0.5f;
        Texture2D texture = new Texture2D(Screen.height, Screen.height);
        texture.ReadPixels (new Rect(offsetX, 0, Screen.height, Screen.height), 0, 0, false);
        texture.Apply();

        ShowButtons(true);

        string filename = "MelderelDreams.jpg";
        string defaultLocation = Application.persistentDataPath + "/" + filename;
        Screenshot.ShareImage(MelderelShareText, texture, defaultLocation);

        if (texture != null)
            Destroy(texture);

        EnableButtons(true);
    }

}
