/*
 * Holds one player's saved state: account fields, stats, settings, selected skin, unlocked levels,
 * collectibles, highscores and achievements. The ID constructor fills in defaults, and the private
 * helpers build the unlocked level list from the level assets.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// Save data.
/// </summary>
public class SaveData
{
    // The last login email
    public string lastLoginEmail;
    // Whether Facebook login is used
    public bool useFacebook;
    // The ID - object ID in the database.
    public int ID;
    // The avatar asset ID
    public int avatarID;
    // The character asset ID
    public int characterID;

    public SaveStatsData stats;
    public SaveSettingsData settings;
    public string selectedSkin;

    /// <summary>
    /// True only for a non-null, non-empty skin name.
    /// </summary>
    public bool selectedCostume { get { return selectedSkin != null && selectedSkin.Length > 0; } }

    //unlocked levels, checkpoints (level stages), hints
    public LevelData[] unlockedLevels;
    public HintData[] hints;
    public string[] bones;
    public string[] bulbs;
    public string[] skins;

    // leaderboard
    public SaveHighscoreData[] highscores;

    // achievements
    public string[] achievements;

    public int spentBulbs;
    public int spentBones;

    /// <summary>
    /// Leaves settings, stats and every array null.
    /// </summary>
    public SaveData()
    {
    }
    public SaveData(int ID)
    {
        this.ID = ID;
        // Defaults: no language, music and sound at full volume, and automatic graphics;
        // cursorSensitivity keeps its field default.
        settings = new SaveSettingsData(null, 1f, 1f, GraphicsSettings.AUTO);
        stats = new SaveStatsData();
        useFacebook = true;
    }

    private void UnlockFirstLevelCheckpoint()
    {
        // Needs at least one level with at least one checkpoint, since indexing throws otherwise.
        // Replaces any existing unlocked list.
        LevelAsset levelAsset = GameAsset.Instance.levels[0];
        CheckpointAsset checkpointAsset = levelAsset.checkpoints[0];

        LevelData levelData = new LevelData(levelAsset.guid);
        levelData.AddLevelStageData(checkpointAsset.guid);

        unlockedLevels = new LevelData[] { levelData };
    }
    /// <summary>
    /// Unlocks the first checkpoint of each level that has one. Levels that are null or lack a
    /// usable first checkpoint are skipped, and if none qualifies, unlockedLevels is left as it
    /// was.
    /// </summary>
    private void UnlockFirstCheckpointInEveryLevel()
    {
        Debug.Log("[UnlockFirstCheckpointInEveryLevel]");
        if (GameAsset.Instance.levels == null || GameAsset.Instance.levels.Length == 0)
        {
            Debug.LogWarning("Levels are null");
            return;
        }
        
        List<LevelData> levelDataList = new List<LevelData>();
        for (int i = 0, len = GameAsset.Instance.levels.Length; i < len; i++)
        {
            if (GameAsset.Instance.levels[i] == null) continue;
            LevelData levelData = new LevelData(GameAsset.Instance.levels[i].guid);

            if (GameAsset.Instance.levels[i].checkpoints == null || GameAsset.Instance.levels[i].checkpoints.Length == 0) continue;
            if (GameAsset.Instance.levels[i].checkpoints[0] == null) continue;

            levelData.AddLevelStageData(GameAsset.Instance.levels[i].checkpoints[0].guid);
            levelDataList.Add(levelData);
        }
        if (levelDataList.Count > 0)
        {
            unlockedLevels = levelDataList.ToArray();
        }
    }
}
