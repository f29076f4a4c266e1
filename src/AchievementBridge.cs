/*
 * Connects achievements to the platform Social API. Init authenticates the local user and, on
 * success, reports again every saved achievement ID that resolves to an achievement.
 * ReportAchievement sends progress only after authentication has succeeded.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class AchievementBridge : MonoBehaviour {

    public static void OpenGameCenter() {

        Debug.Log("Show achievement UI");
        Social.ShowAchievementsUI();
    }

    public static void Init() {
        // Turns off the default completion banner before any reports go out, including those
        // replayed after login.
        GameCenterPlatform.ShowDefaultAchievementCompletionBanner(false);


        Social.localUser.Authenticate((bool success) => {
            if (success) {
                Debug.Log("Gamecenter authentication succesfull");
                // Saved IDs are resolved through AchievementManager. Blank IDs and IDs with no
                // matching achievement are skipped.
                string[] achievementIds = SaveManager.GetAchievements();
                if (achievementIds != null) {
                    for (int i = 0; i < achievementIds.Length; i++) {
                        if (string.IsNullOrEmpty(achievementIds[i]))
                            continue;
                        Achievement achievement = AchievementManager.GetAchievement(achievementIds[i]);
                        if (achievement != null)
                            ReportAchievement(achievement);
                    }
                }
            }
            else
                Debug.Log("Failed to authenticate");

        });
    }

    /// <summary>
    /// Progress defaults to 100, which the Social API treats as completed. Calls made before
    /// authentication send nothing.
    /// </summary>
    public static void ReportAchievement(Achievement achievement, double progress = 100) {
        if (Social.localUser.authenticated) {

            Social.ReportProgress(achievement.AppleID, progress, (bool result) => {
                Debug.Log(result ? "Reported achievement " + achievement.AppleID : "Failed to report achievement " + achievement.AppleID);
            });
        }
    }
}
