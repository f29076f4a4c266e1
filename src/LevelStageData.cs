/*
 * Save entry for one unlocked checkpoint, identified only by its ID string.
 */
using UnityEngine;

public class LevelStageData
{
	public string ID = null;
	
	public LevelStageData() { }
	
	public LevelStageData(string ID)
	{
		this.ID = ID;
	}
}
