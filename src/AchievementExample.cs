/*
 * Reports the Inspector-set achievementID to AchievementManager.ReportAchievement when the
 * component starts.
 */
using UnityEngine;

public class AchievementExample : MonoBehaviour
{
    [AchievementProperty]
    public string achievementID;
   
	// Use this for initialization
	public void Start ()
	{
	    AchievementManager.ReportAchievement(achievementID);
	}
}
