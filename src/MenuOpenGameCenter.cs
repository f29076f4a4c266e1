/*
 * Button handler that forwards to AchievementBridge.OpenGameCenter.
 */
using UnityEngine;

public class MenuOpenGameCenter : MonoBehaviour {
    public void OpenGameCenter() {
        AchievementBridge.OpenGameCenter();
    }
}
