/*
 * Ties a GUID-based asset to a level and exposes it read-only.
 */
using UnityEngine;

public class BoneAsset : GUIDAsset {

    [SerializeField]
    [UnityEngine.Serialization.FormerlySerializedAs("level")]
    protected LevelAsset _level;
    public LevelAsset level {
        get {
            return _level;
        }
    }
}
