using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Save facade: the settings shared by all profiles (globalSettings) and the current profile's
/// SaveData (data). Both are kept as JSON text in PlayerPrefs, one key for the global settings and
/// one key per slot, so they outlive a restart. Changes stay in memory until Save().
/// </summary>
public static class SaveManager
{
    private const string GLOBAL_SETTINGS_KEY = "globalSettings";
    private const string SLOT_KEY = "saveSlot";
    // The first level pack is the first five levels of GameAsset.levels.
    private const int FIRST_LEVEL_PACK = 5;

    public static GlobalSettingsData globalSettings = new GlobalSettingsData();
    public static SaveData data = new SaveData(0);

    /// <summary>
    /// Off unless set from code: collectibles stay visible, bulbs are not spent, hidden levels load.
    /// </summary>
    public static bool debugMode;

    public static System.Action<int> onSpentBulbChanged;
    public static event System.Action<string> OnSelectedSkinChanged;

    // ----------------------------------------------------
    // Load / save and slots

    /// <summary>
    /// Reads the global settings, then the current slot's profile; a slot without a save starts a
    /// new profile (not written until Save).
    /// </summary>
    public static void Load()
    {
        globalSettings = FromJson<GlobalSettingsData>(PlayerPrefs.GetString(GLOBAL_SETTINGS_KEY));
        if (globalSettings == null) globalSettings = new GlobalSettingsData();
        data = ReadSlot(globalSettings.currentSlot);
    }

    public static void Save()
    {
        Write(GLOBAL_SETTINGS_KEY, globalSettings);
        Write(SlotKey(globalSettings.currentSlot), data);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Switching slots stores the new current slot in the global settings at once and makes that
    /// slot's profile (or a new one) the current data.
    /// </summary>
    public static int CurrentUser
    {
        get { return globalSettings.currentSlot; }
        set
        {
            globalSettings.currentSlot = value;
            Write(GLOBAL_SETTINGS_KEY, globalSettings);
            PlayerPrefs.Save();
            data = ReadSlot(value);
        }
    }

    public static bool UserExists(int slot)
    {
        return PlayerPrefs.HasKey(SlotKey(slot));
    }

    /// <summary>
    /// Share of all checkpoints of GameAsset's levels that the slot has unlocked, 0 to 1.
    /// </summary>
    public static float UserGameProgress(int slot)
    {
        SaveData slotData = slot == CurrentUser ? data : FromJson<SaveData>(PlayerPrefs.GetString(SlotKey(slot)));
        if (slotData == null || GameAsset.Instance == null || GameAsset.Instance.levels == null) return 0f;

        int total = 0;
        int unlocked = 0;
        LevelAsset[] levels = GameAsset.Instance.levels;
        for (int i = 0; i < levels.Length; i++)
        {
            if (levels[i] == null || levels[i].checkpoints == null) continue;
            LevelData levelData = FindLevel(slotData, levels[i].guid);
            for (int j = 0; j < levels[i].checkpoints.Length; j++)
            {
                if (levels[i].checkpoints[j] == null) continue;
                total++;
                if (levelData != null && levelData.GetLevelStageData(levels[i].checkpoints[j].guid) != null) unlocked++;
            }
        }
        return total == 0 ? 0f : (float)unlocked / total;
    }

    /// <summary>
    /// Removes the slot's save. Deleting the current slot leaves a new, unsaved profile in it.
    /// </summary>
    public static void DeleteSlot(int slot)
    {
        PlayerPrefs.DeleteKey(SlotKey(slot));
        PlayerPrefs.Save();
        if (slot == CurrentUser) data = new SaveData(slot);
    }

    /// <summary>
    /// Takes a slot's save text (the same JSON Save writes, e.g. the cloud copy) and stores it in
    /// the slot named by its ID; when that is the current slot, its data is replaced too. Unreadable
    /// text is ignored.
    /// </summary>
    public static void UpdateSlotsInternal(string json)
    {
        SaveData slotData = FromJson<SaveData>(json);
        if (slotData == null || slotData.ID < 0)
        {
            Debug.LogWarning("[SaveManager] UpdateSlotsInternal: no save data in the text");
            return;
        }
        FillDefaults(slotData);
        Write(SlotKey(slotData.ID), slotData);
        PlayerPrefs.Save();
        if (slotData.ID == CurrentUser) data = slotData;
    }

    private static string SlotKey(int slot)
    {
        return SLOT_KEY + slot;
    }

    private static SaveData ReadSlot(int slot)
    {
        SaveData slotData = FromJson<SaveData>(PlayerPrefs.GetString(SlotKey(slot)));
        if (slotData == null) return new SaveData(slot);
        slotData.ID = slot;
        FillDefaults(slotData);
        return slotData;
    }

    private static void FillDefaults(SaveData slotData)
    {
        if (slotData.settings == null) slotData.settings = new SaveSettingsData(null, 1f, 1f, GraphicsSettings.AUTO);
        if (slotData.stats == null) slotData.stats = new SaveStatsData();
    }

    private static void Write<T>(string key, T value)
    {
        PlayerPrefs.SetString(key, JsonUtility.ToJson(value));
    }

    private static T FromJson<T>(string json) where T : class
    {
        if (string.IsNullOrEmpty(json)) return null;
        try
        {
            return JsonUtility.FromJson<T>(json);
        }
        catch (System.ArgumentException e)
        {
            Debug.LogWarning("[SaveManager] unreadable save text: " + e.Message);
            return null;
        }
    }

    // ----------------------------------------------------
    // Settings

    public static string CurrentLanguage
    {
        get { return data.settings.language; }
        set { data.settings.language = value; }
    }

    public static GraphicsSettings GraphicsDetail
    {
        get { return data.settings.graphics; }
        set { data.settings.graphics = value; }
    }

    public static float soundVolume
    {
        get { return data.settings.soundVolume; }
        set { data.settings.soundVolume = value; }
    }

    public static float musicVolume
    {
        get { return data.settings.musicVolume; }
        set { data.settings.musicVolume = value; }
    }

    public static bool postprocess
    {
        get { return data.settings.postprocess; }
        set { data.settings.postprocess = value; }
    }

    public static int reflections
    {
        get { return data.settings.reflections; }
        set { data.settings.reflections = value; }
    }

    public static int antialiasing
    {
        get { return data.settings.antialiasing; }
        set { data.settings.antialiasing = value; }
    }

    public static bool isPremium()
    {
        return globalSettings.premium;
    }

    /// <summary>
    /// True from Good Friday to Easter Monday of the current year; EasterEggController also requires premium.
    /// </summary>
    public static bool isEaster()
    {
        return isEaster(System.DateTime.Today);
    }

    // Easter Sunday by the Gregorian computus (Meeus/Jones/Butcher).
    internal static bool isEaster(System.DateTime day)
    {
        int y = day.Year, a = y % 19, b = y / 100, c = y % 100;
        int h = (19 * a + b - b / 4 - (b - (b + 8) / 25 + 1) / 3 + 15) % 30;
        int l = (32 + 2 * (b % 4) + 2 * (c / 4) - h - c % 4) % 7;
        int n = h + l - 7 * ((a + 11 * h + 22 * l) / 451) + 114;
        double fromSunday = (day.Date - new System.DateTime(y, n / 31, n % 31 + 1)).TotalDays;
        return fromSunday >= -2 && fromSunday <= 1;
    }

    // ----------------------------------------------------
    // Levels and checkpoints

    /// <summary>
    /// The saved progress of a level, or null for a level never reached (or an unknown guid).
    /// </summary>
    public static LevelData GetLevel(string levelGuid)
    {
        return FindLevel(data, levelGuid);
    }

    /// <summary>
    /// Records the checkpoint as reached, adding the level's entry first if needed.
    /// </summary>
    public static LevelData AddLevel(string levelGuid, string checkpointGuid)
    {
        LevelData levelData = GetOrAddLevel(levelGuid);
        if (!string.IsNullOrEmpty(checkpointGuid)) levelData.AddLevelStageData(checkpointGuid);
        return levelData;
    }

    public static bool LevelCompleted(string levelGuid)
    {
        LevelData levelData = GetLevel(levelGuid);
        return levelData != null && levelData.completed;
    }

    public static void SetLevelCompleted(string levelGuid)
    {
        GetOrAddLevel(levelGuid).completed = true;
    }

    /// <summary>
    /// Unlocks every checkpoint of every level in GameAsset.
    /// </summary>
    public static void UnlockAllLevels()
    {
        LevelAsset[] levels = GameAsset.Instance.levels;
        if (levels == null) return;
        for (int i = 0; i < levels.Length; i++)
        {
            if (levels[i] == null) continue;
            LevelData levelData = GetOrAddLevel(levels[i].guid);
            if (levels[i].checkpoints == null) continue;
            for (int j = 0; j < levels[i].checkpoints.Length; j++)
            {
                if (levels[i].checkpoints[j] == null) continue;
                levelData.AddLevelStageData(levels[i].checkpoints[j].guid);
            }
        }
    }

    /// <summary>
    /// True when each level of the first pack is completed.
    /// </summary>
    public static bool CompletedFirstLevelPack()
    {
        LevelAsset[] pack = FirstLevelPack();
        if (pack.Length == 0) return false;
        for (int i = 0; i < pack.Length; i++)
        {
            if (pack[i] == null || !LevelCompleted(pack[i].guid)) return false;
        }
        return true;
    }

    /// <summary>
    /// True when every bone, bulb and skin of each level of the first pack is collected.
    /// </summary>
    public static bool ClearedFirstLevelPack()
    {
        LevelAsset[] pack = FirstLevelPack();
        if (pack.Length == 0) return false;
        for (int i = 0; i < pack.Length; i++)
        {
            LevelAsset level = pack[i];
            if (level == null) return false;
            if (GetBonesInLevel(level) < Length(level.bones)) return false;
            if (GetBulbsInLevel(level) < Length(level.bulbs)) return false;
            if (GetSkinsInLevel(level) < Length(level.skins)) return false;
        }
        return true;
    }

    private static LevelAsset[] FirstLevelPack()
    {
        LevelAsset[] levels = GameAsset.Instance.levels;
        if (levels == null) return new LevelAsset[0];
        int count = Mathf.Min(FIRST_LEVEL_PACK, levels.Length);
        LevelAsset[] pack = new LevelAsset[count];
        System.Array.Copy(levels, pack, count);
        return pack;
    }

    private static LevelData FindLevel(SaveData saveData, string levelGuid)
    {
        if (saveData == null || saveData.unlockedLevels == null || string.IsNullOrEmpty(levelGuid)) return null;
        for (int i = 0; i < saveData.unlockedLevels.Length; i++)
        {
            if (saveData.unlockedLevels[i] != null && saveData.unlockedLevels[i].ID == levelGuid) return saveData.unlockedLevels[i];
        }
        return null;
    }

    private static LevelData GetOrAddLevel(string levelGuid)
    {
        LevelData levelData = GetLevel(levelGuid);
        if (levelData != null) return levelData;
        levelData = new LevelData(levelGuid);
        data.unlockedLevels = Append(data.unlockedLevels, levelData);
        return levelData;
    }

    // ----------------------------------------------------
    // Collectibles: bones, bulbs, skins

    public static void SaveBone(BoneAsset bone)
    {
        if (bone != null) data.bones = AddID(data.bones, bone.guid);
    }

    public static void SaveBulb(BulbAsset bulb)
    {
        if (bulb != null) data.bulbs = AddID(data.bulbs, bulb.guid);
    }

    public static void SaveSkin(SkinAsset skin)
    {
        if (skin != null) data.skins = AddID(data.skins, skin.guid);
    }

    public static bool HasBone(BoneAsset bone)
    {
        return bone != null && HasID(data.bones, bone.guid);
    }

    public static bool HasBulb(BulbAsset bulb)
    {
        return bulb != null && HasID(data.bulbs, bulb.guid);
    }

    public static bool HasSkin(SkinAsset skin)
    {
        return skin != null && HasSkin(skin.guid);
    }

    public static bool HasSkin(string skinGuid)
    {
        return HasID(data.skins, skinGuid);
    }

    public static int GetBonesInLevel(LevelAsset level)
    {
        return level == null ? 0 : CountSaved(data.bones, level.bones);
    }

    public static int GetBulbsInLevel(LevelAsset level)
    {
        return level == null ? 0 : CountSaved(data.bulbs, level.bulbs);
    }

    public static int GetSkinsInLevel(LevelAsset level)
    {
        return level == null ? 0 : CountSaved(data.skins, level.skins);
    }

    public static int GetBonesTotal()
    {
        return SumOverLevels(GetBonesInLevel);
    }

    public static int GetBulbsTotal()
    {
        return SumOverLevels(GetBulbsInLevel);
    }

    public static int GetSkinsTotal()
    {
        return SumOverLevels(GetSkinsInLevel);
    }

    /// <summary>
    /// True when every skin of every level is collected.
    /// </summary>
    public static bool CollectedAllSkins()
    {
        int available = SumOverLevels(level => level == null ? 0 : Length(level.skins));
        return available > 0 && GetSkinsTotal() >= available;
    }

    // How many of the assets have their guid in the saved ID list.
    private static int CountSaved(string[] ids, GUIDAsset[] assets)
    {
        if (assets == null) return 0;
        int count = 0;
        for (int i = 0; i < assets.Length; i++)
        {
            if (assets[i] != null && HasID(ids, assets[i].guid)) count++;
        }
        return count;
    }

    private static int SumOverLevels(System.Func<LevelAsset, int> count)
    {
        int sum = 0;
        LevelAsset[] levels = GameAsset.Instance.levels;
        if (levels != null) for (int i = 0; i < levels.Length; i++) sum += count(levels[i]);
        return sum;
    }

    public static int GetSpentBulbs()
    {
        return data.spentBulbs;
    }

    public static void AddSpentBulb(int count)
    {
        data.spentBulbs += count;
        if (onSpentBulbChanged != null) onSpentBulbChanged(data.spentBulbs);
    }

    // ----------------------------------------------------
    // Skins

    /// <summary>
    /// Guid of the chosen skin; null or empty means the default skin.
    /// </summary>
    public static string selectedSkin
    {
        get { return data.selectedSkin; }
    }

    public static void SelectSkin(SkinAsset skin)
    {
        data.selectedSkin = skin == null ? null : skin.guid;
        if (OnSelectedSkinChanged != null) OnSelectedSkinChanged(data.selectedSkin);
    }

    // ----------------------------------------------------
    // Hints

    public static HintData GetHint(HintAsset hint)
    {
        if (hint == null || data.hints == null) return null;
        for (int i = 0; i < data.hints.Length; i++)
        {
            if (data.hints[i] != null && data.hints[i].ID == hint.guid) return data.hints[i];
        }
        return null;
    }

    /// <summary>
    /// Unlocking a hint asset unlocks all of its hint pictures, as the hint screen shows them.
    /// </summary>
    public static void SaveHint(HintAsset hint)
    {
        if (hint == null) return;
        int count = Mathf.Max(1, Length(hint.hints));
        HintData hintData = GetHint(hint);
        if (hintData != null)
        {
            hintData.unlockedHints = Mathf.Max(hintData.unlockedHints, count);
            return;
        }
        data.hints = Append(data.hints, new HintData(hint.guid, count));
    }

    // ----------------------------------------------------
    // Achievements and highscores

    public static string[] GetAchievements()
    {
        return data.achievements;
    }

    public static bool HasAchievement(Achievement achievement)
    {
        return achievement != null && HasID(data.achievements, achievement.ID);
    }

    /// <summary>
    /// True only when the achievement was not saved before.
    /// </summary>
    public static bool SaveAchievement(Achievement achievement)
    {
        if (achievement == null || string.IsNullOrEmpty(achievement.ID) || HasAchievement(achievement)) return false;
        data.achievements = AddID(data.achievements, achievement.ID);
        return true;
    }

    /// <summary>
    /// Score 0 and false when nothing is saved for the ID.
    /// </summary>
    public static bool GetHighscore(string ID, out int score)
    {
        SaveHighscoreData saved = FindHighscore(ID);
        score = saved == null ? 0 : saved.value;
        return saved != null;
    }

    /// <summary>
    /// Keeps the better score by the highscore's sort order; true when the saved value changed.
    /// </summary>
    public static bool SaveHighscore(Highscore highscore, int value)
    {
        if (highscore == null || string.IsNullOrEmpty(highscore.ID)) return false;
        SaveHighscoreData saved = FindHighscore(highscore.ID);
        if (saved == null)
        {
            data.highscores = Append(data.highscores, new SaveHighscoreData(highscore.ID, value));
            return true;
        }
        int best = highscore.Get(saved.value, value);
        if (best == saved.value) return false;
        saved.value = best;
        return true;
    }

    private static SaveHighscoreData FindHighscore(string ID)
    {
        if (data.highscores == null || string.IsNullOrEmpty(ID)) return null;
        for (int i = 0; i < data.highscores.Length; i++)
        {
            if (data.highscores[i] != null && data.highscores[i].ID == ID) return data.highscores[i];
        }
        return null;
    }

    // ----------------------------------------------------
    // Stats

    /// <summary>
    /// Counts one death and returns the total.
    /// </summary>
    public static int AddDeath()
    {
        data.stats.deaths++;
        return data.stats.deaths;
    }

    /// <summary>
    /// Adds ridden distance and returns the total.
    /// </summary>
    public static float AddCloudDistance(float distance)
    {
        data.stats.cloudDistance += distance;
        return data.stats.cloudDistance;
    }

    // ----------------------------------------------------
    // Helpers for the ID lists and arrays

    private static bool HasID(string[] ids, string id)
    {
        if (ids == null || string.IsNullOrEmpty(id)) return false;
        return System.Array.IndexOf(ids, id) >= 0;
    }

    private static string[] AddID(string[] ids, string id)
    {
        if (string.IsNullOrEmpty(id) || HasID(ids, id)) return ids;
        return Append(ids, id);
    }

    private static T[] Append<T>(T[] array, T item)
    {
        List<T> list = array == null ? new List<T>() : new List<T>(array);
        list.Add(item);
        return list.ToArray();
    }

    private static int Length<T>(T[] array)
    {
        return array == null ? 0 : array.Length;
    }
}
