/*
 * Static entry point for achievements. Each public method first loads the achievement asset from
 * Resources if it is not loaded yet, then looks entries up by ID in it and asks SaveManager which
 * ones are unlocked. Reporting an achievement sends it to AchievementBridge at full progress and
 * shows a localized toast, but only when SaveManager.SaveAchievement returns true.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementManager {
	private const string ACHIEVEMENT_PATH = "Achievements/Achievements";

	static AchievementAsset achievementAsset;

	public static bool showToast = true;

	private static void Init () {
		if (achievementAsset == null) {
			achievementAsset = Resources.Load<AchievementAsset> (ACHIEVEMENT_PATH);
		}
	}

	public static void ReportAchievement (string ID) {
		Init ();

		Achievement achievement = achievementAsset.GetAchievement (ID);

		if (achievement == null) {
			Debug.LogWarning ("Missing Achievement! " + ID);
			return;
		}

		// The result of SaveAchievement decides whether the bridge report and the toast happen at
		// all; when it returns false, nothing more is done.
		if (SaveManager.SaveAchievement (achievement)) {
			// report achievement
			AchievementBridge.ReportAchievement (achievement, 100d);

			// show toast
			if (showToast) {
				ToastManager.ShowToast (I2.Loc.ScriptLocalization.Get(achievement.captionKey), achievement.icon);
			}
		}
	}

	public static List<Achievement> GetAchievements () {
		Init ();
		return achievementAsset.achievements;
	}

	public static List<Achievement> GetUnlockedAchievements () {
		Init ();

		string[] achievementIds = SaveManager.GetAchievements ();

		// Returns null, not an empty list, when no IDs are saved; saved IDs that are empty or not
		// found in the asset are skipped.
		if (achievementIds != null && achievementIds.Length > 0) {
			List<Achievement> unlockedAchievements = new List<Achievement> ();

			for (int i = 0, l = achievementIds.Length; i < l; i++) {
				if (achievementIds [i] == null || achievementIds [i].Length == 0) {
					continue;
				}

				Achievement achievement = GetAchievement (achievementIds [i]);

				if (achievement == null) {
					continue;
				}

				unlockedAchievements.Add (achievement);
			}

			return unlockedAchievements;
		}

		return null;
	}

	public static Achievement GetAchievement (string ID) {
		Init ();

		return achievementAsset.GetAchievement (ID);
	}

	public static bool GetUnlockedAchievement (string ID) {

		Achievement achievement = GetAchievement (ID);

		if (achievement == null) {
			Debug.Log ("Achievement Manager / Achievement: " + ID + " not found!");
			return false;
		}

		return SaveManager.HasAchievement (achievement);
	}
}
