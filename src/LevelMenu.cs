/*
 * Builds and drives the horizontally scrolling level menu. Awake creates one icon button and one
 * screen per level from GameAsset, optionally preceded by a challenge button and screen at slot 0.
 * When the challenge is shown, every level therefore sits one slot to the right. Both arrays share
 * this indexing with the drum scroller's currentIndex. UpdateCanvas lays the screens side by side,
 * StartScroller jumps to the initial slot at the end of the frame, and one circle-mask tween
 * serves the opening reveal, FadeIn and FadeOut.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelMenu : UIBehaviour {
  private const string resPath = "Resources/";
  private const string assetExtension = ".asset";

  public CanvasControl canvasControl;
  public LevelButton levelIconButtonPrefab;
  public LevelScreen challengeScreenPrefab;
  public LevelScreen levelScreenPrefab;
  public RectTransform levelIconHolder;
  public RectTransform levelScreenHolder;
  public DrumScroller levelScreenScroll;
  public DrumIndicator drumIndicator;
  public CircleMaskUI circleMask;

  public Button goPremiumButton;

  public SVGImporter.VrSVGAsset challengeIcon;

  public Button settingsButton;
  public Button usersButton;
  public Button quitButton;

  public Animator melderelSleepingAnimator;

  /// <summary>
  /// Indexed in step with levelScreens and the scroller's currentIndex. It is filled in Awake and
  /// stays null before then.
  /// </summary>
  [NonSerialized]
  public LevelButton[] levelButtons;
  [NonSerialized]
  public LevelScreen[] levelScreens;

  public float offset = 600;

  private RectTransform levelMenuTransform;

  /// <summary>
  /// Shared by the startup reveal, FadeIn and FadeOut. Each fade reassigns OnComplete, so a new
  /// fade replaces the previous callback.
  /// </summary>
  [NonSerialized]
  public TinyTween circleMaskTween;

  ///   Whether or not the challenge screen should be available
  public static bool showChallengeScreen = true;

  /// <summary>
  /// Both lookups index directly with the scroller's currentIndex, relying on it lying within 0 to
  /// totalScreens minus 1.
  /// </summary>
  public LevelButton GetSelectedLevelButton() {
    return levelButtons[levelScreenScroll.currentIndex];
  }

  public LevelScreen GetSelectedLevelScreen() {
    return levelScreens[levelScreenScroll.currentIndex];
  }

  /// <summary>
  /// Level count plus one for the challenge slot when it is enabled; for example, 5 levels give 6.
  /// No levels gives 0 even with the challenge on.
  /// </summary>
  private int totalScreens {
    get {
      LevelAsset[] allLevels = GameAsset.Instance.levels;
      if (allLevels == null || allLevels.Length == 0) {
        return 0;
      }
      int retVal;
      if (showChallengeScreen) {
        retVal = allLevels.Length + 1; //  additional space for challengescreen
      }
      else {
        retVal = allLevels.Length;
      }
      return retVal;
    }
  }

  private void Awake() {
    circleMask.enabled = true;
    circleMask.progress = 0;
    // The first callback hides BlackCam and copies the tween's normalized progress into the mask;
    // the second disables the mask. The tween is stopped right away and only plays later through
    // FadeInTimeout, FadeIn or FadeOut.
    circleMaskTween = new TinyTween(.25f, null, TinyTween.WrapMode.ONCE, null, tween => {
      BlackCam.visible = false;
      circleMask.progress = tween.normalizedProgress;
    }, tween => {
      circleMask.enabled = false;
    });
    circleMaskTween.target = this;
    circleMaskTween.Stop();

    LevelAsset[] allLevels = GameAsset.Instance.levels;

    GameObject instance;

    int totalScreens = this.totalScreens;
    levelButtons = new LevelButton[totalScreens];
    levelScreens = new LevelScreen[totalScreens];

    // Created before the loop so the challenge occupies slot 0 of both arrays; it reads the first
    // level, so at least one level must exist.
    if (showChallengeScreen) {
      CreateChallengeScreen();
    }
    ///   create levelscreens if level(screens) exist(s)
    for (int i = 0; i < allLevels.Length; i++) {
      // Shift past the challenge slot: for example, the third level (i = 2) lands in slot 3.
      int levelMenuIndex = showChallengeScreen ? i + 1 : i;

      instance = Instantiate(levelIconButtonPrefab.gameObject);
      instance.transform.SetParent(levelIconHolder);
      instance.transform.localScale = Vector3.one;
      levelButtons[levelMenuIndex] = instance.GetComponent<LevelButton>();

      // The part of the icon path after "Resources/", minus the ".asset" suffix, is the name
      // Resources.Load expects; for example, "Assets/Resources/Icons/L1.asset" becomes "Icons/L1".
      int pathStart = allLevels[i].icon.IndexOf(resPath) + resPath.Length;
      string iconPath = allLevels[i].icon.Substring(pathStart, allLevels[i].icon.Length - pathStart - assetExtension.Length);
      ///   load image
      levelButtons[levelMenuIndex].levelImg.vectorGraphics = Resources.Load<SVGImporter.VrSVGAsset>(iconPath);
      levelButtons[levelMenuIndex].index = levelMenuIndex;
      // The handler receives the button's own index, so a click scrolls the drum to the matching
      // screen.
      levelButtons[levelMenuIndex].onClick += index => {
        levelScreenScroll.ScrollTo(index);
      };

      instance = Instantiate(levelScreenPrefab.gameObject);
      instance.transform.SetParent(levelScreenHolder);
      levelScreens[levelMenuIndex] = instance.GetComponent<LevelScreen>();
      levelScreens[levelMenuIndex].levelMenu = this;
      levelScreens[levelMenuIndex].canvasControl = canvasControl;
      levelScreens[levelMenuIndex].mainScrollRect = levelScreenScroll;
      levelScreens[levelMenuIndex].level = allLevels[i];
      levelScreens[levelMenuIndex].positionIndex = levelMenuIndex;
      // Init runs only after level and positionIndex are set, since a screen's Init can read them.
      levelScreens[levelMenuIndex].Init();
      levelScreens[levelMenuIndex].enabled = true;
    }

    // Layout is applied immediately, while the initial scroll waits for StartScroller's
    // end-of-frame yield.
    UpdateCanvas();
    StartCoroutine(StartScroller());
  }

  ///   Layout system.
  private void UpdateCanvas() {
    if (levelScreens == null || levelScreens.Length == 0) {
      return;
    }
    levelMenuTransform = (RectTransform) transform;
    float singleWidth = levelMenuTransform.sizeDelta.x;
    float singleHalfWidth = singleWidth * .5f;

    RectTransform rectTransform;

    // Screens are centred on the holder, spaced one menu width apart. For example, width 1000 with
    // 3 screens gives totalWidth 2000 and screens at -1000, 0 and 1000.
    float totalWidth = (levelScreens.Length - 1) * singleWidth;
    float totalHalfWidth = totalWidth * .5f;

    rectTransform = (RectTransform) levelScreenHolder.transform;
    rectTransform.offsetMin = new Vector2(0, 0);
    rectTransform.offsetMax = new Vector2(totalWidth, 0);

    for (int i = 0; i < levelScreens.Length; i++) {
      if (levelScreens[i] == null) {
        continue;
      }
      rectTransform = (RectTransform) levelScreens[i].transform;
      rectTransform.localScale = Vector3.one;
      rectTransform.offsetMin = new Vector2(0, 0);
      rectTransform.offsetMax = new Vector2(singleWidth, 0);
      rectTransform.anchoredPosition = new Vector2(-totalHalfWidth + i * singleWidth, 0);
    }
  }

  ///   Quick hack for making sure that the mainmenu will display the latest loaded level.
  private void UpdateScroller() {
    ///   unlocked levels
    if (SaveManager.isPremium()) {
      // Premium players open on the last loaded level, shifted by one when the challenge occupies
      // slot 0. With no last level, they open on the first level's slot.
      LevelAsset currentLvl = GameAsset.Instance.GetLevel(Melderel.SceneManager.lastLoadedSceneUID);
      if (currentLvl != null) {
        int lastPlayed = GameAsset.Instance.getLevelIndex(currentLvl.guid);

        if (showChallengeScreen) {
          levelScreenScroll.ScrollTo(lastPlayed + 1, true);
        }
        else {
          levelScreenScroll.ScrollTo(lastPlayed, true);
        }
      }
      else {
        if (showChallengeScreen) {
          levelScreenScroll.ScrollTo(1, true); //  if there's no last played, just scroll to row 2
        }
        else {
          levelScreenScroll.ScrollTo(0, true);
        }
      }
    }
    else {
      // Non-premium players always start at slot 0, which is the challenge screen when it is
      // shown.
      levelScreenScroll.ScrollTo(0, true);
    }
  }

  private void CreateChallengeScreen() {
    int totalScreens = this.totalScreens;
    LevelAsset[] allLevels = GameAsset.Instance.levels;

    GameObject instance;

    instance = Instantiate(levelIconButtonPrefab.gameObject);
    instance.transform.SetParent(levelIconHolder);
    instance.transform.localScale = Vector3.one;
    levelButtons[0] = instance.GetComponent<LevelButton>();
    // Uses the inspector-assigned challengeIcon rather than a Resources load, which is why
    // OnDestroy skips slot 0.
    levelButtons[0].levelImg.vectorGraphics = challengeIcon;
    levelButtons[0].index = 0;
    levelButtons[0].setCrown(false);
    levelButtons[0].onClick += index => {
      levelScreenScroll.ScrollTo(index);
    };

    instance = Instantiate(challengeScreenPrefab.gameObject);
    instance.transform.SetParent(levelScreenHolder);
    levelScreens[0] = instance.GetComponent<LevelScreen>();
    levelScreens[0].levelMenu = this;
    levelScreens[0].canvasControl = canvasControl;
    levelScreens[0].mainScrollRect = levelScreenScroll;
    // The challenge screen plays the first level.
    levelScreens[0].level = allLevels[0];
    levelScreens[0].positionIndex = 0;

    levelScreens[0].Init();
    levelScreens[0].enabled = true;
  }

  private void Start() {
    // Runs in Start so every button and screen created in Awake exists before neighbours are
    // linked.
    UpdateNavigation();
    StartCoroutine(FadeInTimeout());
    StartCoroutine(FocusPlayButton());
  }

  protected override void OnRectTransformDimensionsChange() {
    base.OnRectTransformDimensionsChange();
    UpdateCanvas();
  }

  private void Update() {
    if (melderelSleepingAnimator != null) {
      if (!showChallengeScreen) {
        melderelSleepingAnimator.SetBool("visible", true);
      }
      else {
        // The sleeping animation shows on every slot except the challenge slot.
        melderelSleepingAnimator.SetBool("visible", levelScreenScroll.currentIndex != 0);
      }
    }
  }

  private void UpdateNavigation() {
    if (levelButtons == null) {
      return;
    }
    int numOfLevels = levelButtons.Length;
    UnityEngine.UI.Navigation nav;
    for (int i = 0; i < numOfLevels; i++) {
      // End slots get a single horizontal link: slot 0 only a right link, the last slot only a
      // left link. Down from each icon goes to the matching screen's play button.
      nav = levelButtons[i].button.navigation;
      if (i == 0) {
        nav.selectOnRight = levelButtons[i + 1].button;
      }
      else if (i == numOfLevels - 1) {
        nav.selectOnLeft = levelButtons[i - 1].button;
      }
      else {
        nav.selectOnRight = levelButtons[i + 1].button;
        nav.selectOnLeft = levelButtons[i - 1].button;
      }
      nav.selectOnDown = levelScreens[i].play;
      levelButtons[i].button.navigation = nav;
    }

    // The go-premium button is shown only to non-premium players.
    if (SaveManager.isPremium()) {
      goPremiumButton.gameObject.SetActive(false);
    }
    else {
      goPremiumButton.gameObject.SetActive(true);
    }
  }

  private IEnumerator FadeInTimeout() {
    // Delays the opening mask reveal by half a second.
    yield return new WaitForSeconds(0.5f);
    circleMaskTween.Play();
  }

  private IEnumerator FocusPlayButton() {
    yield return new WaitForSeconds(0.5f);

    // Focuses the button tagged "UIStart" only when input is focusable; a missing tagged object is
    // ignored.
    if (PlayerInput.focusable) {
      GameObject uiStartGO = GameObject.FindGameObjectWithTag("UIStart");
      if (uiStartGO != null) {
        Button uiStartButton = uiStartGO.GetComponent<Button>();
        SelectUIElement.Select(uiStartButton);
      }
    }
    CALDAZAAppleTVInput.AppleTVAllowExitToHome = true;
  }

  public void FadeIn(TinyTween.TinyTweenDelegate onComplete) {
    circleMask.enabled = true;
    circleMask.progress = 0;
    // FadeIn plays forward from a closed mask (progress 0), and FadeOut plays in reverse from an
    // open mask (progress 1).
    circleMaskTween.OnComplete = onComplete;
    circleMaskTween.direction = true;
    circleMaskTween.Play();
  }

  public void FadeOut(TinyTween.TinyTweenDelegate onComplete) {
    circleMask.enabled = true;
    circleMask.progress = 1;
    circleMaskTween.OnComplete = onComplete;
    circleMaskTween.direction = false;
    circleMaskTween.Play();
  }

  private void OnDestroy() {
    if (levelButtons != null) {
      for (int i = 0; i < levelButtons.Length; i++) {
        // Slot 0 holds challengeIcon, which was not loaded through Resources, so it is left alone.
        if (showChallengeScreen && i == 0) {
          continue;
        }
        if (levelButtons[i].levelImg.vectorGraphics != null) {
          Resources.UnloadAsset(levelButtons[i].levelImg.vectorGraphics);
          levelButtons[i].levelImg.vectorGraphics = null;
        }
      }
    }

    if (circleMaskTween != null) {
      // Destroyed and nulled so later lifecycle calls see no tween.
      circleMaskTween.Destroy();
      circleMaskTween = null;
    }
  }

  private IEnumerator StartScroller() {
    // Waiting until end of frame lets the Awake layout settle before the scroller jumps and is
    // enabled.
    yield return new WaitForEndOfFrame();
    UpdateScroller();
    levelScreenScroll.enabled = true;
    drumIndicator.enabled = true;
  }
}
