/*
 * Ends a level. Load records the level as completed, reports analytics and achievements, saves,
 * blocks pausing and starts LoadCoroutine. That coroutine freezes the player, waits two seconds
 * and plays a camera transition, and then shows WINSCREEN and allows pausing again. The static
 * LevelLoaded path resets the game UI and starts play after a scene has loaded.
 */
using Melderel;
using System.Collections;
using UnityEngine;

public class LoadLevelTrigger : MonoBehaviour
{
    #region Public Methods
    
    public void Load()
    {
        LevelAsset lvl = Melderel.SceneManager.loadedScene.level;

        SaveManager.SetLevelCompleted(lvl.guid);
        AnalyticsManager.CompletedLevel(lvl.name);
        AchievementManager.ReportAchievement(lvl.achievements.completedLevel);
        // The extra achievement depends on SaveManager's first-pack check, which runs after the
        // current level has been marked complete.
        if (SaveManager.CompletedFirstLevelPack())
        {
            AchievementManager.ReportAchievement("com.brarelia.melderel2.firstfivefinished");
        }
        SaveManager.Save();
        ScreenControl.CanPauseGame = false;

        StartCoroutine(LoadCoroutine());
    }

    private IEnumerator LoadCoroutine()
    {
        CALDAZACharacterController player = Melderel.SceneManager.GetPlayer();
        player.EnablePlayerInput(false);
        TutorialTrigger.ShowControls(false);
        player.caldazaAnimationController.cinematic = true;
        player.caldazaAnimationController.sleep = true;

        yield return new WaitForSeconds(2.0f);

        CameraController.ShowTransition(true, 1.0f, Melderel.SceneManager.GetPlayer().transform, delegate () {
            ScreenControl.CanPauseGame = true;

            CanvasSwitcher.instance.showScreen("WINSCREEN", true);
        });
    }

    #endregion
    #region Public Methods

    private static void LevelLoaded(Melderel.SceneManager lvl)
    {
        lvl.debugGame = false;
        Debug.Log("level loaded: " + lvl);
        // LevelLoaded is static, so it runs its coroutine through Coroutiner rather than
        // StartCoroutine.
        Coroutiner.Add(LevelLoadedCoroutine(lvl));
    }

    private static IEnumerator LevelLoadedCoroutine(Melderel.SceneManager lvl)
    {
        yield return new WaitForEndOfFrame();
        CanvasSwitcher.instance.closeAll();
        CanvasSwitcher.instance.showScreen("GAME", true);
        Melderel.SceneManager.StartGame();
        Melderel.SceneManager.OnAddSceneHandler = null;
        ScreenControl.CanPauseGame = true;
    }

    #endregion
}
