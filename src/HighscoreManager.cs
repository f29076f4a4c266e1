using UnityEngine;
using System.Collections.Generic;

public class HighscoreManager : MonoBehaviour {

    /// <summary>
    /// Global switch: setting it false suppresses the toast for every report from either method,
    /// while records are still saved.
    /// </summary>
    public static bool showToast = true;

    // highscoreAsset

    private const string HIGHSCORE_PATH = "Highscores";
    private static HighscoreAsset highscoreAsset;

    /// <summary>
    /// Loads the asset from Resources on first use only. A failed load leaves it null, so the next
    /// call tries again.
    /// </summary>
    private static void Init() {
        // highscoreAsset
        if (highscoreAsset == null) {
            highscoreAsset = Resources.Load<HighscoreAsset>(HIGHSCORE_PATH);
            Debug.Log("Highscores Initialised: " + (highscoreAsset != null));
        }
    }

    // public API

    /// <summary>
    /// Reports the best time.
    /// Hands the value to the save manager, which decides whether it replaces the saved highscore.
    /// Shows the associated toast notification if the score was updated.
    /// </summary>
    /// <param name="ID">The highscore ID</param>
    /// <param name="value">The time (in hundredths of a second, i.e. 1455 => 14.55s)</param>
    public static bool ReportBestTime(string ID, int value) {
        Init();
        Highscore highscore = highscoreAsset.GetHighscore(ID);
        if (highscore == null) {
            Debug.LogWarning("Missing Highscore! " + ID);
            return false;
        }
        // True only when the save manager actually replaced the stored value. The toast and the
        // return value both depend on it.
        bool result = SaveManager.SaveHighscore(highscore, value);
        if (showToast && result) {
            ToastManager.ShowToast(Language.Get(highscore.captionKey), highscore.icon);
        }
        return result;
    }

    public static bool ReportBestTime(string ID, float value) {
        Debug.Log("ReportBestTime: " + ID + ", value: " + value);
        // Seconds are converted to whole hundredths before reporting, e.g. 14.55f becomes 1455.
        // Anything finer than a hundredth is lost to rounding.
        return ReportBestHighscore(ID, Mathf.RoundToInt(value * 100));
    }

    /// <summary>
    /// Reports the best highscore.
    /// Hands the value to the save manager, which decides whether it replaces the saved highscore.
    /// Shows the associated toast notification if the score was updated.
    /// </summary>
    /// <param name="ID">The highscore ID</param>
    /// <param name="value">The highscore</param>
    /// <returns>True if the saved highscore was updated</returns>
    public static bool ReportBestHighscore(string ID, int value) {
        Debug.Log("ReportBestHighscore: " + ID + ", value: " + value);
        Init();
        Highscore highscore = highscoreAsset.GetHighscore(ID);
        if (highscore == null) {
            Debug.LogWarning("Missing Highscore! " + ID);
            return false;
        }
        bool result = SaveManager.SaveHighscore(highscore, value);
        if (showToast && result) {
            ToastManager.ShowToast(Language.Get(highscore.captionKey), highscore.icon);
        }
        return result;
    }

    /// <summary>
    /// Gets the list of highscores in the content of the game.
    /// </summary>
    /// <returns>The highscores list</returns>
    public static List<Highscore> GetHighscores() {
        Init();
        return highscoreAsset.highscores;
    }

    /// <summary>
    /// Gets a highscore definition
    /// </summary>
    /// <returns>The highscore</returns>
    /// <param name="ID">The highscore ID</param>
    public static Highscore GetHighscore(string ID) {
        Init();
        return highscoreAsset.GetHighscore(ID);
    }

    /// <summary>
    /// Gets the saved value for a given highscore.
    /// </summary>
    /// <returns>True if an highscore was found and loaded.</returns>
    /// <param name="ID">The highscore ID</param>
    /// <param name="score">The highscore</param>
    public static bool GetBestHighscore(string ID, out int score) {
        // Reads straight from the save data, so unlike the other getters it does not need the
        // asset loaded.
        return SaveManager.GetHighscore(ID, out score);
    }

    /// <summary>
    /// Gets the total score.
    /// </summary>
    /// <returns>The score total.</returns>
    public static int GetScoreTotal() {
        Init();
        int scoreTotal = 0;
        foreach (var hs in highscoreAsset.highscores) {
            // Skips null list entries and time-format highscores, so stored hundredths of a second
            // never add into the point total.
            if (hs == null || hs.format == HighscoreFormatType.time) {
                continue;
            }
            int value = 0;
            // The lookup's return value is ignored, so a highscore that was never saved counts as
            // whatever value it hands back.
            SaveManager.GetHighscore(hs.ID, out value);
            scoreTotal += value;
        }
        return scoreTotal;
    }

    /// <summary>
    /// Gets the saved time for a given highscore in seconds, converted from hundredths of a second.
    /// </summary>
    /// <returns>True if an highscore was found and loaded.</returns>
    /// <param name="ID">The highscore ID</param>
    /// <param name="score">The highscore</param>
    public static bool GetBestTime(string ID, out float score) {
        int highscore;
        bool result = SaveManager.GetHighscore(ID, out highscore);
        // Turns stored hundredths back into seconds, e.g. 1455 becomes 14.55f.
        score = highscore * 0.01f;
        return result;
    }

}
