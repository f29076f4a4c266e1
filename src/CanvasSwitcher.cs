/*
 * Runs the menu and in-game UI as a stack of screens in activeCanvases, with the top at index 0,
 * along with the music and audio-listener switching that goes with each screen. Callers ask for a
 * screen by its string ID. showScreen closes every active canvas, waits a frame, spawns the
 * matching prefab, pushes it and re-sorts the stack, while dialogs are pushed on top without
 * clearing. A level load runs loadLevel, then the add-scene callback levelLoaded, then a coroutine
 * that shows GAME and starts the game. The last two screen IDs are kept in static history so
 * cancelled dialogs can rebuild the screen they covered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using Melderel;
using Rewired;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CanvasSwitcher : MonoBehaviour
{
    public const string MAIN = "MAIN";

    public const string SETTINGS = "SETTINGS";

    public const string SLOTS = "SLOTS";

    public const string SKINS = "SKINS";

    public const string STATS = "STATS";

    public const string LOADING = "LOADING";

    public const string GAME = "GAME";

    public const string PAUSE = "PAUSE";

    public const string CONFIRM_DIALOG = "CONFIRM_DIALOG";

    public const string FACEBOOK_DIALOG = "FACEBOOK_DIALOG";

    public const string HINT = "HINT";

    public const string WINSCREEN = "WINSCREEN";

    public const string ENDSCREEN = "ENDSCREEN";

    public const string DEATHSCREEN = "DEATHSCREEN";

    public const string GOPREMIUMSCREEN = "GOPREMIUMSCREEN";

    public const string MAPCONTROLS = "MAPCONTROLS";

    public static bool showHiddenLevels;

    /// <summary>
    /// OnScreenCreation is raised when a screen or dialog is spawned, and OnScreenDestruction just
    /// before one is destroyed.
    /// </summary>
    public static CanvasSwitcherDelegate OnScreenEnabled, OnScreenDisabled, OnScreenCreation, OnScreenDestruction;

    public EventSystem eventSystem;

    public AudioListener audioListener;

    public AudioSource musicAudioSource;

    public AudioMixer audioMixer;

    public AudioClip menuMusicClip;

    public MenuBackgroundMixer mainMenuBackground;

    /// <summary>
    /// The settings prefab serves the SETTINGS, SKINS, SLOTS and STATS IDs, which are told apart by
    /// the index passed to show.
    /// </summary>
    public CanvasControl main, settings, mapControls, loading, game, pause, hint, winScreen, endScreen, deathScreen, goPremiumScreen;

    public DialogControl confirmation, facebookDialog;

    public TransitionControl transition;

    public EveryplayManager everyplayManager;

    public FacebookManager facebookManager;

    /// <summary>
    /// Stack of live screens and dialogs with the top first. Inserts go to index 0, and
    /// refreshActiveCanvases derives sorting order and visibility from each entry's position.
    /// </summary>
    protected List<ScreenControl> activeCanvases = new List<ScreenControl>();

    /// <summary>
    /// Three-second tween on unscaled time, so it keeps running whatever Time.timeScale is. It
    /// crossfades the music and sound mixer volumes.
    /// </summary>
    private TinyTween musicTween;

    
    public static CanvasSwitcher instance
    {
        get
        {
            // Loads and spawns the prefab on first access. Awake also stores the instance, so a
            // copy that woke first is reused.
            if (CanvasSwitcher._instance == null)
            {
                CanvasSwitcher._instance = UnityEngine.Object.Instantiate<CanvasSwitcher>(Resources.Load<CanvasSwitcher>("CanvasSwitcher"));
            }
            return CanvasSwitcher._instance;
        }
    }

    private void Awake()
    {
        UnityEngine.Object.DontDestroyOnLoad(gameObject);
        // Music starts at -80 dB: the saved volume times 0 is 0, which GetDecibells maps to the
        // floor, so music is silent until the tween raises it.
        this.audioMixer.SetFloat("musicVolume", this.GetDecibells(SaveManager.musicVolume * 0f));
        this.musicTween = new TinyTween(3f, null, TinyTween.WrapMode.ONCE, null, new TinyTween.TinyTweenDelegate(this.OnMusicTweenUpdate), null);
        this.musicTween.target = this;
        this.musicTween.unscaledTime = true;
        CanvasSwitcher._instance = this;
    }

    private void OnMusicTweenUpdate(TinyTween tween)
    {
        // At progress p, music goes to musicVolume*p and sound to soundVolume*(1-p). For example,
        // at p = 0.5 with both saved at 1, each gets 0.5, about -6 dB.
        this.audioMixer.SetFloat("musicVolume", this.GetDecibells(SaveManager.musicVolume * tween.normalizedProgress));
        this.audioMixer.SetFloat("soundVolume", this.GetDecibells(SaveManager.soundVolume * (1f - tween.normalizedProgress)));
    }

    private void InitEventSystem()
    {
    }

    public static ScreenControl getActiveScreen(string screenName)
    {
        // Linear search that returns the first active screen with this ID, or null when there is
        // none.
        for (int i = 0; i < CanvasSwitcher.instance.activeCanvases.Count; i++)
        {
            if (CanvasSwitcher.instance.activeCanvases[i].screenID == screenName)
            {
                return CanvasSwitcher.instance.activeCanvases[i];
            }
        }
        return null;
    }

    public static ScreenControl getCurrentScreen()
    {
        // Index 0 is the top of the stack, the most recently pushed screen or dialog.
        if (CanvasSwitcher.instance.activeCanvases.Count < 1)
        {
            return null;
        }
        return CanvasSwitcher.instance.activeCanvases[0];
    }

    public static bool isScreenActive(string screenName)
    {
        return CanvasSwitcher.getActiveScreen(screenName) != null;
    }

    
    public static bool isGame
    {
        get
        {
            // True only when at least one screen is active and every one of them is GAME, so a
            // pause screen or dialog over the game makes this false.
            if (CanvasSwitcher._instance == null || CanvasSwitcher.instance.activeCanvases == null || CanvasSwitcher.instance.activeCanvases.Count == 0)
            {
                return false;
            }
            for (int i = 0; i < CanvasSwitcher.instance.activeCanvases.Count; i++)
            {
                if (CanvasSwitcher.instance.activeCanvases[i].screenID != CanvasSwitcher.GAME)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public void unloadLevel()
    {
        Coroutiner.Add(this.unloadLevelDelayed());
    }

    private IEnumerator unloadLevelDelayed()
    {
        // Screens are closed and a frame passes before the scene is unloaded, and another frame
        // passes before MAIN is built. This lets the deferred Object.Destroy calls complete
        // between steps.
        this.closeAll();
        yield return new WaitForEndOfFrame();
        SceneManager.UnloadScene();
        yield return new WaitForEndOfFrame();
        this.showScreen(CanvasSwitcher.MAIN, true);
        yield break;
    }

    public void loadLevel(LevelAsset level, CheckpointAsset checkpoint)
    {
        // LOADING is requested before the coroutine starts, and showScreen itself waits a frame
        // before spawning it.
        this.closeAll();
        this.showScreen(CanvasSwitcher.LOADING, true);
        base.StartCoroutine(this.LoadLevelInternal(level, checkpoint));
    }

    private IEnumerator LoadLevelInternal(LevelAsset level, CheckpointAsset checkpoint)
    {
        yield return new WaitForEndOfFrame();
        // The callback is registered before the load begins so levelLoaded runs when the scene is
        // added. LevelLoadedCoroutine clears it afterwards.
        SceneManager.OnAddSceneHandler = new SceneManager.AddSceneDelegate(CanvasSwitcher.levelLoaded);
        yield return SceneManager.LoadSceneAsync(level, checkpoint);
    }

    public static void levelLoaded(SceneManager lvl)
    {
        lvl.debugGame = false;
        // With post-processing on, hardware MSAA is turned off (level 0, no samples). Otherwise
        // the saved antialiasing level is applied, so level 2 gives 4 samples.
        if (QualitySettingsManager.postprocess)
        {
            QualitySettingsManager.UpdateAntialiasing(0);
        }
        else
        {
            QualitySettingsManager.UpdateAntialiasing(QualitySettingsManager.antialiasing);
        }
        Coroutiner.Add(CanvasSwitcher.LevelLoadedCoroutine(lvl));
    }

    protected static IEnumerator LevelLoadedCoroutine(SceneManager lvl)
    {
        yield return new WaitForEndOfFrame();
        // Clears LOADING and anything else, calls DelayedStartMusic(false), then pushes GAME.
        // showScreen(GAME) sets the same music direction again and switches the audio listeners.
        CanvasSwitcher.instance.closeAll();
        CanvasSwitcher.instance.DelayedStartMusic(false);
        CanvasSwitcher.instance.showScreen(CanvasSwitcher.GAME, true);
        SceneManager.StartGame();
        // Cleared after use so a later scene addition does not rerun this flow.
        SceneManager.OnAddSceneHandler = null;
        yield break;
    }

    public void closeAll()
    {
        // Iterates a copy because an OnScreenDestruction handler that changed the list would make
        // a foreach over the list itself throw.
        foreach (ScreenControl screenControl in this.activeCanvases.ToArray())
        {
            if (CanvasSwitcher.OnScreenDestruction != null)
            {
                CanvasSwitcher.OnScreenDestruction(screenControl);
            }
            // Object.Destroy is deferred to later in the frame, so the objects still exist
            // briefly, but the list is emptied right away.
            UnityEngine.Object.Destroy(screenControl.gameObject);
        }
        this.activeCanvases.Clear();
    }

    protected void refreshActiveCanvases()
    {
        // Walks from the top (index 0) down, setting sorting order to Count - i, so with three
        // screens the top gets 3, then 2, then 1. Every screen below the first one that reports
        // isOverlaying is hidden, while that screen and those above it stay shown.
        bool belowOverlay = false;
        for (int i = 0; i < this.activeCanvases.Count; i++)
        {
            // Destroyed objects compare equal to null in Unity, so entries whose object is already
            // gone are skipped.
            if (this.activeCanvases[i] != null)
            {
                this.activeCanvases[i].canvas.sortingOrder = this.activeCanvases.Count - i;
                if (belowOverlay)
                {
                    this.activeCanvases[i].hide();
                }
                else
                {
                    this.activeCanvases[i].unhide();
                }
                if (this.activeCanvases[i].isOverlaying())
                {
                    belowOverlay = true;
                }
            }
        }
    }

    protected void Update()
    {
        // Only the top screen receives the back press.
        if (PlayerInput.Get.GetButtonDown(PlayerInput.Back) && this.activeCanvases.Count > 0)
        {
            this.activeCanvases[0].escapePressed();
        }
    }

    protected DialogControl showDialog(DialogControl dialog, DIALOG_TYPE type, string caption, DialogControl.OnActionDelegate onOk = null, DialogControl.OnActionDelegate onCancel = null)
    {
        // Dialogs are pushed on top of the existing stack without clearing it, unlike showScreen.
        GameObject dialogObject = (GameObject)UnityEngine.Object.Instantiate(dialog.gameObject, Vector3.zero, Quaternion.identity);
        DialogControl dialogControl = dialogObject.GetComponent<DialogControl>();
        if (CanvasSwitcher.OnScreenCreation != null)
        {
            CanvasSwitcher.OnScreenCreation(dialogControl);
        }
        dialogControl.show(this, type, caption, onOk, onCancel);
        this.activeCanvases.Insert(0, dialogControl);
        this.refreshActiveCanvases();
        // Set after the refresh, which would have given the dialog Count, so the dialog sits above
        // every screen at 32767.
        dialogControl.canvas.sortingOrder = short.MaxValue;
        return dialogControl;
    }

    public DialogControl showConfirmDialog(DIALOG_TYPE type, string caption, DialogControl.OnActionDelegate onOk = null, DialogControl.OnActionDelegate onCancel = null)
    {
        return this.showDialog(this.confirmation, type, caption, onOk, onCancel);
    }

    public void showQuitPrompt()
    {
        Debug.Log("Quit button pressed");
        // Cancel rebuilds the current screen with showCurrentScreen(false), which closes
        // everything including this dialog and leaves history unchanged.
        this.showConfirmDialog(DIALOG_TYPE.OK_CANCEL, ScriptLocalization.UI_QUIT.ARE_YOU_SURE, delegate(DialogControl popup)
        {
            Debug.Log("[application closing]");
            Application.Quit();
        }, delegate(DialogControl popup)
        {
            Debug.Log("[dialog canceled]");
            this.showCurrentScreen(false);
        });
    }



    public void showMainMenu()
    {
        // In challenge mode the stored last loaded scene is reset before unloading. MAIN reads
        // lastLoadedSceneUID to pick its scroll index.
        if (SceneManager.gameType == SceneManager.GameType.CHALLENGE)
        {
            SceneManager.ResetLastLoadedScene();
        }
        this.unloadLevel();
    }

    public void showMainMenuPrompt()
    {
        Debug.Log("MainMenu button pressed");
        string caption;

        if (SceneManager.gameType == SceneManager.GameType.CHALLENGE)
        {
            caption = ScriptLocalization.UI_MENU.ARE_YOU_SURE_CHALLENGE;
        }
        else
        {
            caption = ScriptLocalization.UI_MENU.ARE_YOU_SURE;
        }
        
        this.showConfirmDialog(DIALOG_TYPE.OK_CANCEL, caption, delegate(DialogControl popup)
        {
            Debug.Log("[quitting to main menu]");
            // BlackCam.visible only has an effect if a cover instance already exists, because the
            // setter does nothing without one.
            BlackCam.visible = true;
            if (SceneManager.gameType == SceneManager.GameType.CHALLENGE)
            {
                SceneManager.ResetLastLoadedScene();
            }
            // History is cleared so showCurrentScreen and showLastScreen have no screen to return
            // to after leaving the game.
            CanvasSwitcher.ResetHistory();
            this.unloadLevel();
        }, delegate(DialogControl popup)
        {
            Debug.Log("[dialog canceled]");
            this.showCurrentScreen(false);
        });
    }

    public void showFacebookPrompt()
    {
        Debug.Log("MainMenu button pressed");
        // Uses the facebookDialog prefab through the same showDialog path as the confirm prompts.
        this.showDialog(this.facebookDialog, DIALOG_TYPE.OK_CANCEL, ScriptLocalization.UI_FACEBOOK.INFO, delegate(DialogControl popup)
        {
            Debug.Log("[connecting to facebook to main menu]");
        }, delegate(DialogControl popup)
        {
            Debug.Log("[dialog canceled]");
            this.showCurrentScreen(false);
        });
    }

    public void showHintbookPrompt()
    {
        Debug.Log("Hintbook button pressed");
        this.showConfirmDialog(DIALOG_TYPE.OK_CANCEL, ScriptLocalization.UI_HINTS.BUY_BOOK, delegate(DialogControl popup)
        {
            Debug.Log("[buying hintbook]");
        }, delegate(DialogControl popup)
        {
            Debug.Log("[dialog canceled]");
            this.showCurrentScreen(false);
        });
    }

    protected CanvasControl spawnCanvas(CanvasControl prefab)
    {
        // Instantiates a screen prefab, raises OnScreenCreation and unhides it. It does not push
        // the screen, since showScreenDelayed does that.
        GameObject canvasObject = (GameObject)UnityEngine.Object.Instantiate(prefab.gameObject, Vector3.zero, Quaternion.identity);
        CanvasControl canvasControl = canvasObject.GetComponent<CanvasControl>();
        if (CanvasSwitcher.OnScreenCreation != null)
        {
            CanvasSwitcher.OnScreenCreation(canvasControl);
        }
        canvasControl.unhide();
        if (canvasControl.screenID == CanvasSwitcher.MAIN)
        {
            // The main menu hands its snapper to the background mixer, and closeScreen sets it
            // back to null.
            this.mainMenuBackground.setScroller(canvasControl.snapper);
        }
        return canvasControl;
    }

    public void showTransition()
    {
        // The spawned transition is not added to activeCanvases, so closeAll and
        // refreshActiveCanvases leave it alone.
        GameObject transitionObject = (GameObject)UnityEngine.Object.Instantiate(this.transition.gameObject, Vector3.zero, Quaternion.identity);
    }

    public void DelayedStartMusic(bool value)
    {
        // The direction chosen here sets which way the crossfade runs. showScreen passes true for
        // menu screens other than LOADING and false for GAME.
        this.musicTween.direction = value;
        this.musicTween.Play();
    }

    public static void ResetHistory()
    {
        CanvasSwitcher.currentScreen = null;
        CanvasSwitcher.lastScreen = null;
    }

    public void showScreen(string screen, bool writeHistory = true)
    {
        base.StartCoroutine(this.showScreenDelayed(screen, writeHistory));
    }

    private IEnumerator showScreenDelayed(string screen, bool writeHistory = true)
    {
        // Every active screen, dialogs included, is closed first, so each screen change starts
        // from an empty stack.
        this.closeAll();
        yield return new WaitForEndOfFrame();
        CanvasControl prefab = null;
        int index = 0;
        switch (screen)
        {
            case CanvasSwitcher.MAIN:
                prefab = this.main;
                index = 0;
                // Menus run at normal game speed again.
                Time.timeScale = 1f;
                // MAIN opens at the index of the last loaded level. For example, if that scene's
                // level index is 5, show receives 5.
                if (!string.IsNullOrEmpty(SceneManager.lastLoadedSceneUID))
                {
                    int levelIndex = GameAsset.Instance.getLevelIndex(SceneManager.lastLoadedSceneUID);
                    UnityEngine.Debug.Log("[SCROLLING TO]:" + levelIndex);

                    // A negative index means the stored level was not found, so the index stays at
                    // 0.
                    if (levelIndex >= 0)
                    {
                        index = levelIndex;
                    }
                }
                break;
            case CanvasSwitcher.SETTINGS:
                prefab = this.settings;
                // The same settings prefab is used for these four IDs, and the index from 1 to 4
                // passed to show tells them apart.
                index = 1;
                break;
            case CanvasSwitcher.SKINS:
                prefab = this.settings;
                index = 2;
                break;
            case CanvasSwitcher.SLOTS:
                prefab = this.settings;
                index = 3;
                break;
            case CanvasSwitcher.STATS:
                prefab = this.settings;
                index = 4;
                break;
            case CanvasSwitcher.LOADING:
                prefab = this.loading;
                index = 0;
                break;
            case CanvasSwitcher.GAME:
                prefab = this.game;
                index = 0;
                break;
            case CanvasSwitcher.PAUSE:
                prefab = this.pause;
                index = 0;
                break;
            case CanvasSwitcher.HINT:
                prefab = this.hint;
                index = 0;
                break;
            case CanvasSwitcher.WINSCREEN:
                prefab = this.winScreen;
                index = 0;
                break;
            case CanvasSwitcher.ENDSCREEN:
                prefab = this.endScreen;
                index = 0;
                break;
            case CanvasSwitcher.DEATHSCREEN:
                prefab = this.deathScreen;
                index = 0;
                break;
            case CanvasSwitcher.GOPREMIUMSCREEN:
                prefab = this.goPremiumScreen;
                index = 0;
                break;
            case CanvasSwitcher.MAPCONTROLS:
                prefab = this.mapControls;
                index = 0;
                break;
        }
        // closeAll emptied the list, so this finds a screen only if one with this ID was pushed
        // during the frame wait. In that case the screen is reused rather than spawned.
        CanvasControl thisScreen = (CanvasControl)CanvasSwitcher.getActiveScreen(screen);
        if (screen == CanvasSwitcher.GAME)
        {
            // In game the menu background is hidden, the crossfade runs with false, and the
            // camera's listener takes over from the menu listener so only one of the two is
            // enabled.
            CanvasControl.ShowMenuBackground(false);
            this.DelayedStartMusic(false);
            this.audioListener.enabled = false;
            if (CameraController.instance)
            {
                CameraController.instance.audioListener.enabled = true;
            }
        }
        else
        {
            this.InitMenu();
            CanvasControl.ShowMenuBackground(true);
            // PAUSE and MAIN switch the music source to the menu clip. LOADING is the only
            // non-game screen that does not start the crossfade with true.
            if (screen == CanvasSwitcher.PAUSE || screen == CanvasSwitcher.MAIN)
            {
                this.SwitchToMenuMusic();
            }
            if (screen != CanvasSwitcher.LOADING)
            {
                this.DelayedStartMusic(true);
            }
            this.audioListener.enabled = true;
            if (CameraController.instance)
            {
                CameraController.instance.audioListener.enabled = false;
            }
        }
        if (thisScreen)
        {
            this.activeCanvases.Remove(thisScreen);
        }
        else
        {
            // An unknown ID leaves prefab null, so nothing is shown, but the audio and background
            // changes above have already been made by then.
            if (!prefab)
            {
                yield break;
            }
            thisScreen = this.spawnCanvas(prefab);
        }
        // LOADING keeps the prefab's own sorting order and skips the refresh.
        if (screen != CanvasSwitcher.LOADING)
        {
            thisScreen.canvas.sortingOrder = 0;
        }
        thisScreen.show(this, index);
        // The push goes to index 0 after show, so the new screen becomes the top of the stack.
        this.activeCanvases.Insert(0, thisScreen);
        if (screen != CanvasSwitcher.LOADING)
        {
            this.refreshActiveCanvases();
        }
        if (writeHistory)
        {
            // History shifts by one: after MAIN then PAUSE, lastScreen is MAIN and currentScreen
            // is PAUSE. Passing false leaves both unchanged, which lets a dialog cancel rebuild a
            // screen without losing the one behind it.
            CanvasSwitcher.lastScreen = CanvasSwitcher.currentScreen;
            CanvasSwitcher.currentScreen = screen;
        }
        yield break;
    }

    private void InitMenu()
    {
        // Menu screens turn off Apple TV remote touches and absolute d-pad reports.
        CALDAZAAppleTVInput.AppleTVRemoteTouchesEnabled = false;
        CALDAZAAppleTVInput.AppleTVReportAbsoluteDpadValues = false;
    }

    
    public void showLastScreen(bool writeHistory = true)
    {
        // Does nothing when no screen has been recorded.
        if (string.IsNullOrEmpty(CanvasSwitcher.lastScreen))
        {
            return;
        }
        this.showScreen(CanvasSwitcher.lastScreen, writeHistory);
    }

    public void showCurrentScreen(bool writeHistory = true)
    {
        if (string.IsNullOrEmpty(CanvasSwitcher.currentScreen))
        {
            return;
        }
        this.showScreen(CanvasSwitcher.currentScreen, writeHistory);
    }

    public void closeScreen(ScreenControl controlToClose)
    {
        // A null or already destroyed control is ignored.
        if (!controlToClose)
        {
            return;
        }
        // Removed and refreshed first so the screens left underneath are re-sorted and unhidden
        // before this one is destroyed.
        this.activeCanvases.Remove(controlToClose);
        this.refreshActiveCanvases();
        controlToClose.hide();
        if (CanvasSwitcher.OnScreenDestruction != null)
        {
            CanvasSwitcher.OnScreenDestruction(controlToClose);
        }
        if (controlToClose.screenID == CanvasSwitcher.MAIN)
        {
            this.mainMenuBackground.setScroller(null);
        }
        UnityEngine.Object.Destroy(controlToClose.gameObject);
    }

    public void UpdateAudioMixer()
    {
        // Unlike the tween, this sets uiVolume rather than soundVolume and uses the full saved
        // levels.
        this.audioMixer.SetFloat("musicVolume", this.GetDecibells(SaveManager.musicVolume));
        this.audioMixer.SetFloat("uiVolume", this.GetDecibells(SaveManager.soundVolume));
    }

    public void SwitchToMenuMusic()
    {
        // The clip is assigned only when different, and playback starts only when stopped, so
        // calling this during menu music leaves it playing.
        if (this.musicAudioSource.clip != this.menuMusicClip)
        {
            this.musicAudioSource.clip = this.menuMusicClip;
        }
        if (!this.musicAudioSource.isPlaying)
        {
            this.musicAudioSource.Play();
        }
    }

    protected float GetDecibells(float linear)
    {
        // Zero or below maps to -80 dB, the mixer's silent floor. Otherwise the result is 20*log10
        // of the clamped value, using ln(x)/ln(10) = log10(x). So 1 gives 0 dB, 0.5 about -6.02 dB
        // and 0.1 gives -20 dB, while values above 1 are clamped to 0 dB.
        if (linear <= 0f)
        {
            return -80f;
        }
        linear = Mathf.Clamp01(linear);
        return Mathf.Log(linear) / 2.30258512f * 20f;
    }

    protected static CanvasSwitcher _instance;

    /// <summary>
    /// Screen IDs written by showScreen when writeHistory is true. currentScreen holds the latest
    /// and lastScreen the one before it.
    /// </summary>
    protected static string lastScreen;

    protected static string currentScreen;

    public delegate void CanvasSwitcherDelegate(ScreenControl canvasControl);
}
