/*
 * Base asset carrying a serialized GUID string that save and lookup code matches assets by.
 */
using UnityEngine;

public class GUIDAsset : ScriptableObject 
{
    [UnityEngine.Serialization.FormerlySerializedAs("guid")][SerializeField] protected string _guid;

    public string guid { get { return _guid; } }
}
