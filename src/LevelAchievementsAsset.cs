/*
 * Holds one level's achievement IDs as read-only strings: one for completing the level, one for
 * collecting all bulbs, one for all bones, and one for collecting everything.
 */
using UnityEngine;

public class LevelAchievementsAsset : GUIDAsset {

    [SerializeField]
    [UnityEngine.Serialization.FormerlySerializedAs("level")]
    protected LevelAsset _level;
    public LevelAsset level {
        get {
            return _level;
        }
    }

    /// <summary>
    /// FormerlySerializedAs lets assets saved under the unprefixed names still load into these
    /// protected fields, so keep the attribute in place when renaming a field.
    /// </summary>
    [UnityEngine.Serialization.FormerlySerializedAs("completedLevel")]
    [SerializeField]
    [AchievementProperty]
    protected string _completedLevel;
    public string completedLevel {
        get {
            return _completedLevel;
        }
    }

    [SerializeField]
    [AchievementProperty]
    [UnityEngine.Serialization.FormerlySerializedAs("collectedAllBulbs")]
    protected string _collectedAllBulbs;
    public string collectedAllBulbs {
        get {
            return _collectedAllBulbs;
        }
    }

    [SerializeField]
    [AchievementProperty]
    [UnityEngine.Serialization.FormerlySerializedAs("collectedAllBones")]
    protected string _collectedAllBones;
    public string collectedAllBones {
        get {
            return _collectedAllBones;
        }
    }

    [SerializeField]
    [AchievementProperty]
    [UnityEngine.Serialization.FormerlySerializedAs("collectedAll")]
    protected string _collectedAll;
    public string collectedAll {
        get {
            return _collectedAll;
        }
    }
}
