/*
 * Runs the win screen shown after a level. Awake hides the cursor, sets the level's illustration
 * and, after the third or fifth level, may open a rate-us dialog. Start links button navigation
 * and reports an achievement when the last level of a challenge run is won. Its buttons lead to
 * the main menu prompt, a square screenshot share, or the next level. Next level waits for the
 * close animation, then shows the end screen or starts an async load whose static callback opens
 * the game screen.
 */
using Melderel;

using SVGImporter;

using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;
using System.IO;

public class WinScreenManager : MonoBehaviour {
    private const string resPath = "Resources/", assetExtension = ".asset";
    public const string supportPage = "https://community.example/support",    
        rateUsGooglePlay = "https://play.google.com/store/apps/details?id=com.brarelia.melderel2";

    public const string MelderelShareText = "I was born to be cool! #selfie #mimpidreams Play Melderel Dreams! http://share.example/play";

    public Animator animator;
	public VrSVGImage winScreenPhoto;
    public Button nextLevelButton, shareButton, mainMenuButton;

    void Awake() {
        PlayerCursor.active = false;
        LoadWinScreenIllustration();
        LevelAsset lvl = SceneManager.loadedScene.level;
        // Indexes 2 and 4 are the third and fifth levels, so the levels array needs at least five
        // entries or this throws.
        if (lvl == GameAsset.Instance.levels[2] || lvl == GameAsset.Instance.levels[4]) {
            if (SaveManager.globalSettings.showRateUsPopup) {
                AndroidRateUsPopUp dialog = AndroidRateUsPopUp.Create(I2.Loc.ScriptLocalization.POPUP.RATEUS_TITLE, I2.Loc.ScriptLocalization.POPUP.RATEUS_DESCRIPTION, rateUsGooglePlay,
                    I2.Loc.ScriptLocalization.POPUP.RATEUS_YES, I2.Loc.ScriptLocalization.POPUP.RATEUS_FEEDBACK, I2.Loc.ScriptLocalization.POPUP.RATEUS_LATER);
                // Only a YES result turns the setting off, so REMIND and DECLINED let the dialog
                // appear again at these levels.
                dialog.ActionComplete += OnRatePopUpClose;
            }
        }
    }

    void Start() {
        BlackCam.visible = false;
        UpdateNavigation();

        // The last entry of levels counts as the final level, and the achievement is reported only
        // in challenge mode.
        if (SceneManager.loadedScene.level == GameAsset.Instance.levels[GameAsset.Instance.levels.Length - 1] && SceneManager.gameType == SceneManager.GameType.CHALLENGE) {
            AchievementManager.ReportAchievement("com.brarelia.melderel2.challenge");
        }       
    }

    void OnRatePopUpClose(AndroidDialogResult dialogResult) {
        switch (dialogResult) {
            case AndroidDialogResult.YES:
                SaveManager.globalSettings.showRateUsPopup = false;
                break;
            case AndroidDialogResult.REMIND:
                Application.OpenURL(supportPage);
                break;
            case AndroidDialogResult.DECLINED: break;
        }
    }

    public void ClickMainMenu() {
        BlackCam.visible = true;
        CanvasSwitcher.instance.showMainMenuPrompt();
    }

    public void ClickShare() {
        // The buttons stay non-interactable until ShareScreenShot finishes, so repeated taps
        // cannot start overlapping captures.
        EnableButtons(false);
        StartCoroutine(ClickShareCoroutine());
    }

    IEnumerator ClickShareCoroutine() {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        StartCoroutine(ShareScreenShot(MelderelShareText));
    }

    public void ClickNextLevel() {
        animator.SetTrigger("close");
        // The buttons are hidden rather than disabled during the close animation, and nothing here
        // shows them again.
        ShowButtons(false);
        StartCoroutine(ClickNextLevelCoroutine());
    }

    IEnumerator ClickNextLevelCoroutine() {
        // WaitForSeconds runs in scaled time, so this stalls while Time.timeScale is zero, and
        // timeScale is set back to 1 only after the wait.
        yield return new WaitForSeconds(2f);
        BlackCam.visible = true;
        if (SceneManager.loadedScene.level == GameAsset.Instance.levels[GameAsset.Instance.levels.Length - 1]) {
            Time.timeScale = 1f;
            CanvasSwitcher.instance.closeAll();
            CanvasSwitcher.instance.showScreen("ENDSCREEN", true);
        } else {
            Time.timeScale = 1f;
            CanvasSwitcher.instance.closeAll();
            CanvasSwitcher.instance.showScreen("LOADING", true);
            // The handler is set before the load starts so that LevelLoaded runs once the next
            // scene is added, and LevelLoadedCoroutine clears it again.
            SceneManager.OnAddSceneHandler = LevelLoaded;
            SceneManager.LoadNextSceneAsync();
        }
    }

    void LoadWinScreenIllustration() {
        if (SceneManager.loadedScene == null) {
            return;
        }

        LevelAsset lvl = SceneManager.loadedScene.level;
        winScreenPhoto.vectorGraphics = lvl.winScreen;
    }

    void EnableButtons(bool value) {
        nextLevelButton.interactable = value;
        shareButton.interactable = value;
        mainMenuButton.interactable = value;
    }

    void UpdateNavigation() {
        // When the share button is inactive, main menu and next level link to each other so
        // navigation skips the hidden button.
        if (shareButton.gameObject.activeSelf) {
            // Navigation is a struct, so each copy is edited and then assigned back to its button.
            var mainMenuNav = mainMenuButton.navigation;
            mainMenuNav.selectOnRight = shareButton;
            mainMenuButton.navigation = mainMenuNav;

            var shareNav = shareButton.navigation;
            shareNav.selectOnLeft = mainMenuButton;
            shareNav.selectOnRight = nextLevelButton;
            shareButton.navigation = shareNav;

            var nextLevelNav = nextLevelButton.navigation;
            nextLevelNav.selectOnLeft = shareButton;
            nextLevelButton.navigation = nextLevelNav;
        } else {
            var mainMenuNav = mainMenuButton.navigation;
            mainMenuNav.selectOnRight = nextLevelButton;
            mainMenuButton.navigation = mainMenuNav;

            var nextLevelNav = nextLevelButton.navigation;
            nextLevelNav.selectOnLeft = mainMenuButton;
            nextLevelButton.navigation = nextLevelNav;
        }
    }

    void ShowButtons(bool value) {      
        nextLevelButton.gameObject.SetActive(value);
        shareButton.gameObject.SetActive(value);
        mainMenuButton.gameObject.SetActive(value);
    }

    IEnumerator ShareScreenShot(string text) {
        ShowButtons(false);
        // ReadPixels copies the current render target, so waiting lets a frame without the hidden
        // buttons finish rendering first.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        // On a 1920x1080 screen, offsetX is (1920-1080)*0.5 = 420, so the centred 1080x1080 square
        // is read.
        float offsetX = (Screen.width - Screen.height) * 0.5f;
        Texture2D texture = new Texture2D(Screen.height, Screen.height);
        texture.ReadPixels(new Rect(offsetX, 0f, Screen.height, Screen.height), 0, 0, false);
        texture.Apply();
        ShowButtons(true);
        string filename = "MelderelDreams.jpg";
        string defaultLocation = Application.persistentDataPath + "/" + filename;
        Screenshot.ShareImage(MelderelShareText, texture, defaultLocation);
        if (texture != null) {
            // The texture is destroyed as soon as ShareImage returns, so any use of it by that
            // call has to be over by then.
            Destroy(texture);
        }
        EnableButtons(true);
    }

    static void LevelLoaded(SceneManager lvl) {
        // It is static and started through Coroutiner, so it does not depend on this win screen,
        // which closeAll has already closed.
        lvl.debugGame = false;

        Debug.Log("level loaded: " + lvl);
        Coroutiner.Add(LevelLoadedCoroutine(lvl));
    }

    static IEnumerator LevelLoadedCoroutine(SceneManager lvl) {
        // The handler is cleared after StartGame, so this callback serves only the one load it was
        // set for.
        yield return new WaitForEndOfFrame();
        CanvasSwitcher.instance.closeAll();
        CanvasSwitcher.instance.showScreen("GAME", true);
        SceneManager.StartGame();
        SceneManager.OnAddSceneHandler = null;
        ScreenControl.CanPauseGame = true;
    }
}
