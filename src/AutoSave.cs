using UnityEngine;

/// <summary>
/// Class to save the game when it gets paused or closed.
/// </summary>
public class AutoSave : MonoBehaviour {

    protected virtual void Awake() {
        // Survives scene loads so the pause and quit saves keep firing after a scene change.
        DontDestroyOnLoad(gameObject);
    }

    protected virtual void OnApplicationPause(bool paused) {
        // Saves only when the app goes to the background, not when it resumes.
        if (paused) {
            SaveManager.Save();
        }
    }

    protected virtual void OnApplicationQuit() {
        SaveManager.Save();
    }

}
