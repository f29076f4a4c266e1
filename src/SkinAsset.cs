using UnityEngine;

/// <summary>
/// A character skin: asset paths of its skeleton prefab and texture, and its thumbnail.
/// </summary>
public class SkinAsset : GUIDAsset {

    [SerializeField]
    [UnityEngine.Serialization.FormerlySerializedAs("prefab")]
    protected string _prefab;
    public string prefab {
        get {
            return _prefab;
        }
    }

    [SerializeField]
    [UnityEngine.Serialization.FormerlySerializedAs("texture")]
    protected string _texture;
    public string texture {
        get {
            return _texture;
        }
    }

    [SerializeField]
    [UnityEngine.Serialization.FormerlySerializedAs("thumbnail")]
    protected SVGImporter.VrSVGAsset _thumbnail;
    public SVGImporter.VrSVGAsset thumbnail {
        get {
            return _thumbnail;
        }
    }
}
