/*
 * Challenge slot of the level menu: a LevelScreen whose play button loads its level from the first
 * checkpoint in challenge mode. While enabled, it listens to the drum scroller. It rewires
 * controller navigation between the play button, the selected level button and the menu's
 * settings, users and go-premium buttons. Init needs level to be set beforehand. StartChallenge
 * fades the menu out and loads only once the fade completes.
 */
using UnityEngine;

public class ChallengeScreen : LevelScreen {
  private const string resPath = "Resources/";
  private const string assetExtension = ".asset";
  public MenuBoneCounter boneCounter;

  public SVGImporter.VrSVGImage levelTheme;

  public ChallengeScreen() {
  }

  protected override void OnEnable() {
    base.OnEnable();
    StartCoroutine(UpdatePlayButtonNavigation());
    levelMenu.levelScreenScroll.onScrollTo += OnScrollTo;
  }

  public override void Init() {
    // The counter is optional. When present, it shows the bones saved for this level against the
    // level's total bone count.
    if (boneCounter != null) {
      int numBones = SaveManager.GetBonesInLevel(level);
      int numAllBones = level.bones.Length;
      boneCounter.setAmmounts(numBones, numAllBones);
    }

    // Clearing the listeners first means repeated Init calls bind StartChallenge once instead of
    // stacking duplicate listeners.
    play.onClick.RemoveAllListeners();
    play.onClick.AddListener(StartChallenge);
  }

  protected override void OnDisable() {
    levelMenu.levelScreenScroll.onScrollTo -= OnScrollTo;
    // Stops a still-pending UpdatePlayButtonNavigation so it cannot rewrite navigation after the
    // screen is disabled.
    StopAllCoroutines();
    base.OnDisable();
  }

  /// <summary>
  /// The play button is linked down to the go-premium button only for non-premium players, and only
  /// when the scroller lands on this screen's own index.
  /// </summary>
  protected void OnScrollTo() {
    if (SaveManager.isPremium()) {
      return;
    }
    if (levelMenu.levelScreenScroll.currentIndex != positionIndex) {
      return;
    }
    UpdateNavigation();
  }

  private void UpdateNavigation() {
    int numOfCheckpoints = level.checkpoints.Length;

    ///   navigation
    UnityEngine.UI.Navigation nav = levelMenu.settingsButton.navigation;
    nav.selectOnDown = play;
    levelMenu.settingsButton.navigation = nav;

    nav = levelMenu.usersButton.navigation;
    nav.selectOnDown = play;
    levelMenu.usersButton.navigation = nav;

    nav = play.navigation;
    nav.selectOnDown = levelMenu.goPremiumButton;
    play.navigation = nav;

    nav = levelMenu.goPremiumButton.navigation;
    nav.selectOnUp = play;
    levelMenu.goPremiumButton.navigation = nav;
  }

  ///   Coroutine to update the navigation so that the play button links with the right levelbuttons.
  private System.Collections.IEnumerator UpdatePlayButtonNavigation() {
    float waitTime = 0.25f;
    // After this quarter-second wait, the navigation is built around whichever level button is
    // selected at that moment.
    yield return new WaitForSeconds(waitTime);

    UnityEngine.UI.Navigation buttonNavigation = play.navigation;

    LevelButton selectedLevelButton = levelMenu.GetSelectedLevelButton();
    buttonNavigation.selectOnUp = selectedLevelButton.button;
    buttonNavigation.selectOnLeft = levelMenu.settingsButton;
    buttonNavigation.selectOnRight = levelMenu.usersButton;
    play.navigation = buttonNavigation;

    buttonNavigation = levelMenu.settingsButton.navigation;
    buttonNavigation.selectOnLeft = selectedLevelButton.button.navigation.selectOnLeft;
    buttonNavigation.selectOnRight = play;
    // Settings and users sit left and right of play and copy its down target, so horizontal moves
    // pass through play to the selected level button's neighbours.
    buttonNavigation.selectOnDown = play.navigation.selectOnDown;
    buttonNavigation.selectOnUp = selectedLevelButton.button;
    levelMenu.settingsButton.navigation = buttonNavigation;

    buttonNavigation = levelMenu.usersButton.navigation;
    buttonNavigation.selectOnLeft = play;
    buttonNavigation.selectOnRight = selectedLevelButton.button.navigation.selectOnRight;
    buttonNavigation.selectOnDown = play.navigation.selectOnDown;
    buttonNavigation.selectOnUp = selectedLevelButton.button;
    levelMenu.usersButton.navigation = buttonNavigation;
  }

  protected override void OnRectTransformDimensionsChange() {
    base.OnRectTransformDimensionsChange();
  }

  public void StartChallenge() {
    Melderel.SceneManager.gameType = Melderel.SceneManager.GameType.CHALLENGE;
    // The load runs inside the fade-out completion callback, so the level loads only after the
    // circle mask has closed.
    levelMenu.FadeOut(tween => {
      BlackCam.visible = true;
      // A challenge begins at the level's first checkpoint, so the level needs at least one
      // checkpoint.
      CheckpointAsset loadCheckpoint = level.checkpoints[0];

      PlayIntroVideo(loadCheckpoint, () => {
        BlackCam.visible = true;
        canvasControl.loadLevel(level, loadCheckpoint);
      });
    });
  }

  /// <summary>
  /// onComplete is invoked synchronously, before PlayIntroVideo returns.
  /// </summary>
  private void PlayIntroVideo(CheckpointAsset checkpoint, System.Action onComplete) {
    if (checkpoint == GameAsset.Instance.levels[0].checkpoints[0]) {
      onComplete();
    }
    else {
      onComplete();
    }
  }
}
