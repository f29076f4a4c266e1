/*
 * One level's save record: its ID, a completed flag and the stages unlocked so far, kept as an
 * array. AddLevelStageData appends a stage only when no stage with that ID exists.
 * GetLevelStageData finds one by exact ID match.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelData
{ 
	public string ID = null;
	public bool completed = false;
	public LevelStageData[] unlockedStages = null;

	/// <summary>
	/// Leaves unlockedStages null; both methods below treat null like an empty array.
	/// </summary>
	public LevelData() { }
	
	public LevelData(string ID)
	{
		this.ID = ID;
		unlockedStages = new LevelStageData[0];
	}

	/// <summary>
	/// A duplicate ID returns the existing entry instead of adding another. A new entry is appended
	/// by copying the array through a list, e.g. 2 stages become 3.
	/// </summary>
	public LevelStageData AddLevelStageData(string ID)
	{
		LevelStageData levelStageData = null;
		if(unlockedStages == null || unlockedStages.Length == 0)
		{
			levelStageData = new LevelStageData(ID);
			unlockedStages = new LevelStageData[]{levelStageData};
		}
		else
		{
			levelStageData = GetLevelStageData(ID);
			if(null == levelStageData)
			{
				levelStageData = new LevelStageData(ID);
                List<LevelStageData> list = new List<LevelStageData>(unlockedStages);
                list.Add(levelStageData);
                unlockedStages = list.ToArray();
			}
		}
		
		return levelStageData;
	}

	public LevelStageData GetLevelStageData(string ID)
	{
		if(unlockedStages == null || unlockedStages.Length == 0) return null;
		for(int i = 0; i < unlockedStages.Length; i++)
		{
			if(unlockedStages[i] == null) continue;
			
			if(unlockedStages[i].ID == ID)
			{
				return unlockedStages[i];
			}
		}
		
		return null;
	}
}
