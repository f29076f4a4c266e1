/*
 * Asset data for one checkpoint: the GUID inherited from GUIDAsset, plus its owning level and
 * CheckpointType, both exposed read-only.
 */
using UnityEngine;

public class CheckpointAsset : GUIDAsset 
{
    [UnityEngine.Serialization.FormerlySerializedAs("level")][SerializeField] protected LevelAsset _level;
    public LevelAsset level { get { return _level; } }

    [UnityEngine.Serialization.FormerlySerializedAs("type")][SerializeField] protected CheckpointType _type;
    public CheckpointType type { get { return _type; } }
}
