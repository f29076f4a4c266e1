using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Analytics manager.
/// </summary>
public static class AnalyticsManager
{
    // Keys for analytics.
    private const string levelNameKey = "levelName";
    private const string levelDurationKey = "levelDuration";
    private const string checkpointDurationKey = "checkpointDuration";
    private const string deathsKey = "deaths";
    private const string hintsUsedKey = "hintsUsed";
    private const string gameTypeKey = "gameType";

    // Events.
    private const string completedLevelKey = "completedLevel";
    private const string completedCheckpointKey = "completedCheckpoint";
    private const string usedHintKey = "usedHint";

    // Have we been initialized?
    private static bool initialized = false;
    //keys
    static string androidKey = string.Empty;
    static string iosKey = @"YOUR_IOS_ANALYTICS_KEY";
    static string winPhoneKey = string.Empty;

    // Public Methods.

    /// <summary>
    /// Init this instance.
    /// </summary>
    public static void Init()
    {
        // Should only do this once.
        if (initialized)
        {
            return;
        }

        // Done.
        initialized = true;
    }

    /// <summary>
    /// Tracks when a level is completed.
    /// </summary>
    /// <param name="levelName">Level name.</param>
    public static void CompletedLevel(string levelName)
    {
        // The level name is folded into the event name, so each level reports as its own event,
        // with no parameters.
        Analytics.CustomEvent(string.Format("{0} {1}", completedLevelKey, levelName), new Dictionary<string, object>());
    }

    /// <summary>
    /// Tracks when a checkpoint is completed along with the time, deaths and game type.
    /// </summary>
    /// <param name="levelName">Level name.</param>
    /// <param name="checkpointName">Checkpoint name.</param>
    /// <param name="checkpointDuration">Checkpoint duration.</param>
    /// <param name="deaths">Deaths.</param>
    public static void CompletedCheckpoint(string levelName, string checkpointName, int checkpointDuration, int deaths)
    {
        // Sent as the member name of the current game type rather than its numeric value.
        string gameType = Enum.GetName(typeof(Melderel.SceneManager.GameType), Melderel.SceneManager.gameType);

        // Event name combines key, level and checkpoint; duration and deaths are sent exactly as
        // the caller passes them.
        Analytics.CustomEvent(string.Format("{0} {1} {2}", completedCheckpointKey, levelName, checkpointName), new Dictionary<string, object>()
            {
                { checkpointDurationKey, checkpointDuration },
                { deathsKey, deaths },
                { gameTypeKey, gameType }              
            });
    }


    // Private data.

    /// <summary>
    /// Gets the last checkpoint time.
    /// </summary>
    /// <value>The last checkpoint time.</value>
    public static int lastCheckpointTime { get { return _lastCheckpointTime; } }

    // How many minutes has this player been playing for, at the time of the last checkpoint?
    private static int _lastCheckpointTime = 0;

    // Public Methods.

    /// <summary>
    /// Writes the checkpoint time.
    /// </summary>
    public static void WriteCheckpointTime()
    {
        // realtimeSinceStartup counts from app launch and ignores timeScale, so this is whole
        // minutes of the session, not of the level.
        _lastCheckpointTime = GetMinutesFromSeconds(Time.realtimeSinceStartup);
    }

    /// <summary>
    /// Gets the minutes from seconds.
    /// </summary>
    /// <returns>The minutes from seconds.</returns>
    /// <param name="seconds">Seconds.</param>
    public static int GetMinutesFromSeconds(float seconds)
    {
        // Rounds to the nearest minute: 89 s gives 1, 100 s gives 2.
        return Mathf.RoundToInt(seconds / 60);
    }


    /// <summary>
    /// Gets the deaths.
    /// </summary>
    /// <value>The deaths.</value>
    public static int deaths { get { return _deaths; } }

    // How many times they died.
    private static int _deaths = 0;

    // Public methods

    /// <summary>
    /// Adds the death.
    /// </summary>
    public static void AddDeath()
    {
        // Deaths keep accumulating across checkpoints until ClearDeaths is called.
        _deaths++;
    }

    /// <summary>
    /// Clears the deaths.
    /// </summary>
    public static void ClearDeaths()
    {
        _deaths = 0;
    }


    /// <summary>
    /// Tracks when a hint is used, along with the name.
    /// </summary>
    /// <param name="levelName">Level name.</param>
    /// <param name="hintName">Hint name.</param>
    public static void UseHint(string levelName, string hintName)
    {
        // As with levels, the hint name becomes part of the event name.
        Analytics.CustomEvent(string.Format("{0} {1} {2}", usedHintKey, levelName, hintName), new Dictionary<string, object>());
    }
}
