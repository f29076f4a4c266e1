/*
 * Links a level to its sequence of hint graphics, both exposed read-only.
 */
using UnityEngine;

public class HintAsset : GUIDAsset {

    [SerializeField]
    [UnityEngine.Serialization.FormerlySerializedAs("level")]
    protected LevelAsset _level;
    public LevelAsset level {
        get {
            return _level;
        }
    }

    /// <summary>
    /// FormerlySerializedAs lets data saved under the older field name load into this field.
    /// </summary>
    [SerializeField]
    [UnityEngine.Serialization.FormerlySerializedAs("hints")]
    protected SVGImporter.VrSVGAsset[] _hints;
    public SVGImporter.VrSVGAsset[] hints {
        get {
            return _hints;
        }
    }
}
