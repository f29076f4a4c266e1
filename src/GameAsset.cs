/*
 * Holds the game's catalogue of levels, skins and menu assets, loaded lazily from Resources as one
 * shared instance. Levels and unique skins are found by GUID in their own arrays. Skins, bulbs and
 * bones are searched level by level. Collectible helpers route a GUIDAsset to the SaveManager call
 * for its concrete type. Saving a collectible also re-checks level and game-wide achievements
 * before writing the save.
 */
using UnityEngine;
using Melderel;
using UnityEngine.Purchasing;




public class GameAsset : ScriptableObject
{
	[UnityEngine.Serialization.FormerlySerializedAs("mainMenu")][SerializeField] protected LevelAsset _mainMenu;
	public LevelAsset mainMenu { get { return _mainMenu; } }

	[UnityEngine.Serialization.FormerlySerializedAs("levels")][SerializeField] protected LevelAsset[] _levels;
	public LevelAsset[] levels { get { return _levels; } }
	
	[UnityEngine.Serialization.FormerlySerializedAs("challengeBackground")][SerializeField] protected SVGImporter.VrSVGAsset _challengeBackground;
	public SVGImporter.VrSVGAsset challengeBackground{ get { return _challengeBackground; } }


	[UnityEngine.Serialization.FormerlySerializedAs("defaultSkin")][SerializeField] protected SkinAsset _defaultSkin;
	public SkinAsset defaultSkin { get { return _defaultSkin; } }

	[UnityEngine.Serialization.FormerlySerializedAs("uniqueSkins")][SerializeField] protected SkinAsset[] _uniqueSkins;
	public SkinAsset[] uniqueSkins { get { return _uniqueSkins; } }



	/// <summary>
	/// Cached after the first successful load. A failed load logs an error and returns null, so
	/// each later access tries Resources.Load again.
	/// </summary>
	protected static GameAsset _Instance;
	public static GameAsset Instance
	{
		get
		{
			if(_Instance == null)
			{
				// Loads the asset named GameData from a Resources folder.
				GameAsset gameAsset = Resources.Load("GameData", typeof(GameAsset)) as GameAsset;
				
				if (gameAsset == null)
				{
					Debug.LogError("There is no Game Asset in Resource Folder!");
					return null;
				}
				
				_Instance = gameAsset;
			}
			return _Instance;
		}
	}

	public LevelAsset GetLevel(string guid)
	{
		return GetAsset<LevelAsset>(_levels, guid);
	}

	public int getLevelIndex(string guid)
	{
	    return GetAssetIndex<LevelAsset>(levels, guid);
	}

    public SkinAsset GetUniqueSkin(string guid)
    {
        return GetAsset<SkinAsset>(_uniqueSkins, guid);
    }

	/// <summary>
	/// Levels are searched first, in array order, and the first level whose GetSkin matches wins;
	/// only after that are unique skins compared directly by GUID.
	/// </summary>
	public SkinAsset GetSkin(string guid)
	{
		if(string.IsNullOrEmpty(guid)) return null;

        SkinAsset asset = null;
		
		// A null or empty level list returns here, before the unique skin loop is reached.
		if(_levels == null || _levels.Length == 0) return null;
		for(int i = 0; i < _levels.Length; i++)
		{
			if(_levels[i] == null) continue;

			asset = _levels[i].GetSkin(guid);
			
            if(asset == null) continue;
			
            return asset;
		}

        if(_uniqueSkins != null)
        {
            for (int j = 0; j < _uniqueSkins.Length; j++)
            {
                if (_uniqueSkins[j] == null || _uniqueSkins[j].guid != guid) continue;
                return _uniqueSkins[j];
            }
        }
		
		// Reached only when nothing matched, so asset is null at this point.
		return asset;
	}

	/// <summary>
	/// Same level-by-level search as GetSkin, without a second list: null for an empty GUID, no
	/// levels, or no level holding the bulb.
	/// </summary>
	public BulbAsset GetBulb(string guid)
	{
		if(string.IsNullOrEmpty(guid)) return null;
		
		BulbAsset asset = null;
		
		if(_levels == null || _levels.Length == 0) return null;
		for(int i = 0; i < _levels.Length; i++)
		{
			if(_levels[i] == null) continue;
			
			asset = _levels[i].GetBulb(guid);
			
			if(asset == null) continue;
			
			return asset;
		}
		
		return asset;
	}

	public BoneAsset GetBone(string guid)
	{
		if(string.IsNullOrEmpty(guid)) return null;
		
		BoneAsset asset = null;
		
		if(_levels == null || _levels.Length == 0) return null;
		for(int i = 0; i < _levels.Length; i++)
		{
			if(_levels[i] == null) continue;
			
			asset = _levels[i].GetBone(guid);
			
			if(asset == null) continue;
			
			return asset;
		}
		
		return asset;
	}

    public GUIDAsset SaveAddCollectible(GUIDAsset asset)
    {
        if(asset == null) return asset;
       
        // Type is tested in the order bone, bulb, skin. Any other GUIDAsset is not stored but
        // still runs the achievement check and the save.
        if(asset is BoneAsset)
        {
            SaveManager.SaveBone(asset as BoneAsset);
        }
        else if(asset is BulbAsset)
        {
            SaveManager.SaveBulb(asset as BulbAsset);
        }
        else if(asset is SkinAsset)
        {
            SaveManager.SaveSkin(asset as SkinAsset);
        }

        UpdateAchievements();
        SaveManager.Save();
        return asset;
    }

    protected void UpdateAchievements()
    {
        // Counts only the level of the currently loaded scene, whatever level the asset belongs
        // to.
        LevelAsset level = Melderel.SceneManager.loadedScene.level;
        // A category is complete when the saved count equals the level's array length, e.g. 3
        // saved of 3 bones reports the bones achievement.
        bool collectedAllBones = SaveManager.GetBonesInLevel(level) == level.bones.Length;
        bool collectedAllBulbs = SaveManager.GetBulbsInLevel(level) == level.bulbs.Length;
        bool collectedAllSkins = SaveManager.GetSkinsInLevel(level) == level.skins.Length;
        if(collectedAllBones) AchievementManager.ReportAchievement(level.achievements.collectedAllBones);
        if(collectedAllBulbs) AchievementManager.ReportAchievement(level.achievements.collectedAllBulbs);
        // The all-collected achievement needs bones, bulbs and skins complete; skins alone report
        // no level achievement here.
        if(collectedAllBones && collectedAllBulbs && collectedAllSkins) AchievementManager.ReportAchievement(level.achievements.collectedAll);
        // These game-wide checks run on every pickup, whichever type was collected.
        if(SaveManager.CollectedAllSkins()) AchievementManager.ReportAchievement("com.brarelia.melderel2.fashionguru");
        if(SaveManager.ClearedFirstLevelPack()) AchievementManager.ReportAchievement("com.brarelia.melderel2.firstfivecleared");
        
    }

    public bool SaveHasCollectible(GUIDAsset asset)
    {
        if(asset == null) return false;
        
        // Unknown asset types count as not collected, so Collectible.Awake leaves them active.
        if(asset is BoneAsset)
        {
            return SaveManager.HasBone(asset as BoneAsset);
        }
        else if(asset is BulbAsset)
        {
            return SaveManager.HasBulb(asset as BulbAsset);
        }
        else if(asset is SkinAsset)
        {
            return SaveManager.HasSkin(asset as SkinAsset);
        }
        
        return false;
    }
    
	/// <summary>
	/// Linear scan returning the first non-null entry whose guid matches exactly; later duplicates
	/// are never reached.
	/// </summary>
	protected static T GetAsset<T>(T[] array, string guid) where T : GUIDAsset
	{
        if (string.IsNullOrEmpty(guid) || array == null || array.Length == 0) return null;
        for (int i = 0; i < array.Length; i++)
        {
            if(array[i] == null || array[i].guid != guid) continue;
            return array[i];
        }
	    return null;
	}

    /// <summary>
    /// Same scan as GetAsset but returns the position, or -1 for empty input or no match; e.g. a
    /// match in the third slot gives 2.
    /// </summary>
    protected static int GetAssetIndex<T>(T[] array, string guid) where T : GUIDAsset
    {
        if(string.IsNullOrEmpty(guid) || array == null || array.Length == 0) return -1;
        for (int i = 0; i < array.Length; i++)
        {
            if (array[i] == null || array[i].guid != guid) continue;
            return i;
        }
        return -1;
    }
}
