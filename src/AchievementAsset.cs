/*
 * Stores achievements in an asset and looks one up by ID, returning the first match or null.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementAsset : ScriptableObject {

    public List<Achievement> achievements;

    public Achievement GetAchievement(string ID) {

        if (achievements == null)
            return null;

        for (int i = 0; i < achievements.Count; i++) {
            // Null entries and blank IDs are skipped, so a null or empty ID argument never matches
            // anything.
            if (achievements[i] == null || achievements[i].ID == null || achievements[i].ID.Length == 0)
                continue;
            if (achievements[i].ID == ID)
                return achievements[i];
        }

        return null;
    }
}
