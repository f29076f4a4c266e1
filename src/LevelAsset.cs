#pragma warning disable 0109

using UnityEngine;
using SVGImporter;
using Serialization = UnityEngine.Serialization;

public class LevelAsset : GUIDAsset {
	/// <summary>
	/// FormerlySerializedAs makes data saved under the name given in the attribute load into this
	/// field; renaming a field without such an attribute loses its saved value.
	/// </summary>
	[Serialization.FormerlySerializedAs ("levelSceneGUID")]
	[SerializeField]
	protected string _levelSceneGUID;

	public string levelSceneGUID { get { return _levelSceneGUID; } }

	[Serialization.FormerlySerializedAs ("levelName")]
	[SerializeField]
	protected string _levelName;

	public string levelName { get { return _levelName; } }

	[Serialization.FormerlySerializedAs ("levelSceneName")]
	[SerializeField]
	protected string _levelSceneName;

	public string levelSceneName { get { return _levelSceneName; } }

	[Serialization.FormerlySerializedAs ("hidden")]
	[SerializeField]
	protected bool _hidden;

	public bool hidden { get { return _hidden; } }

	[Serialization.FormerlySerializedAs ("checkpoints")]
	[SerializeField]
	protected CheckpointAsset[] _checkpoints;

	/// <summary>
	/// The array properties return the serialized arrays themselves, so changing an element through
	/// them changes the asset's data.
	/// </summary>
	public CheckpointAsset[] checkpoints { get { return _checkpoints; } }

	[Serialization.FormerlySerializedAs ("hints")]
	[SerializeField]
	protected HintAsset[] _hints;

	public HintAsset[] hints { get { return _hints; } }

	[Serialization.FormerlySerializedAs ("bones")]
	[SerializeField]
	protected BoneAsset[] _bones;

	public BoneAsset[] bones { get { return _bones; } }

	[Serialization.FormerlySerializedAs ("bulbs")]
	[SerializeField]
	protected BulbAsset[] _bulbs;

	public BulbAsset[] bulbs { get { return _bulbs; } }

	[Serialization.FormerlySerializedAs ("skins")]
	[SerializeField]
	protected SkinAsset[] _skins;

	public SkinAsset[] skins { get { return _skins; } }

	[Serialization.FormerlySerializedAs ("icon")]
	[SerializeField]
	[ResourcesProperty("t:VrSVGAsset")]
	protected string _icon;

	public string icon { get { return _icon; } }

	[Serialization.FormerlySerializedAs ("background")]
	[SerializeField]
	[ResourcesProperty("t:VrSVGAsset")]
	protected string _background;

	public string background { get { return _background; } }

	[Serialization.FormerlySerializedAs ("illustration")]
	[SerializeField]
	[ResourcesProperty("t:VrSVGAsset")]
	protected string _illustration;

	public string illustration { get { return _illustration; } }

	[Serialization.FormerlySerializedAs ("winScreen")]
	[SerializeField]
	protected VrSVGAsset _winScreen;

	public VrSVGAsset winScreen { get { return _winScreen; } }

	[Serialization.FormerlySerializedAs ("achievements")]
	[SerializeField]
	protected LevelAchievementsAsset _achievements;

	public LevelAchievementsAsset achievements {
		get {
			return _achievements;
		}
	}

	[Serialization.FormerlySerializedAs ("checkpointThumbnails")]
	[SerializeField]
	[ResourcesProperty("t:CheckpointThumbnails")]
	protected string _checkpointThumbnails;

	public string checkpointThumbnails {
		get {
			return _checkpointThumbnails;
		}
	}

	/// <summary>
	/// Linear search that returns the first entry whose guid matches, so with duplicate guids the
	/// earliest one wins. A null or empty guid, a null or empty array, or no match returns null,
	/// and null slots are skipped.
	/// </summary>
	protected T GetAsset<T> (string guid, T[] array) where T : GUIDAsset {
		if (string.IsNullOrEmpty (guid) || array == null || array.Length == 0) {
			return null;
		}

		for (int i = 0; i < array.Length; i++) {
			if (array [i] == null || array [i].guid != guid) {
				continue;
			}
			return array [i];
		}
		return null;
	}

	/// <summary>
	/// Same scan as GetAsset, but it returns the index, or -1 for any miss; a match in the third
	/// slot gives 2.
	/// </summary>
	protected int GetAssetIndex<T> (string guid, T[] array) where T : GUIDAsset {
		if (string.IsNullOrEmpty (guid) || array == null || array.Length == 0) {
			return -1;
		}

		for (int i = 0; i < array.Length; i++) {
			if (array [i] == null || array [i].guid != guid) {
				continue;
			}
			return i;
		}
		return -1;
	}

	public CheckpointAsset GetCheckpoint (string guid) {
		return GetAsset<CheckpointAsset> (guid, _checkpoints);
	}

	public int GetCheckpointIndex (string guid) {
		return GetAssetIndex<CheckpointAsset> (guid, _checkpoints);
	}

	/// <summary>
	/// A null asset gives -1; otherwise the lookup uses the asset's guid, so a different object
	/// with the same guid also matches.
	/// </summary>
	public int GetCheckpointIndex (CheckpointAsset asset) {
		if (asset == null) {
			return -1;
		}
		return GetCheckpointIndex (asset.guid);
	}

	public BoneAsset GetBone (string guid) {
		return GetAsset<BoneAsset> (guid, _bones);
	}

	public int GetBoneIndex (string guid) {
		return GetAssetIndex<BoneAsset> (guid, _bones);
	}

	public int GetBoneIndex (BoneAsset asset) {
		if (asset == null) {
			return -1;
		}
		return GetBoneIndex (asset.guid);
	}

	public BulbAsset GetBulb (string guid) {
		return GetAsset<BulbAsset> (guid, _bulbs);
	}

	public int GetBulbIndex (string guid) {
		return GetAssetIndex<BulbAsset> (guid, _bulbs);
	}

	public int GetBulbIndex (BulbAsset asset) {
		if (asset == null) {
			return -1;
		}
		return GetBulbIndex (asset.guid);
	}

	public SkinAsset GetSkin (string guid) {
		return GetAsset<SkinAsset> (guid, _skins);
	}

	public int GetSkinsIndex (string guid) {
		return GetAssetIndex<SkinAsset> (guid, _skins);
	}

	public int GetSkinsIndex (SkinAsset asset) {
		if (asset == null) {
			return -1;
		}
		return GetSkinsIndex (asset.guid);
	}
}
