/*
 * Each frame, shows the debug overlay only while SaveManager.debugMode is on, toggling the root
 * only when its state differs. It also fills the label with the loaded level name, the respawn
 * checkpoint name and a fixed version string.
 */
using UnityEngine;
using UnityEngine.UI;

using Melderel;

public class CanvasDebugUI : MonoBehaviour {
	public Text debugLabel;
	public Transform debugRoot;

	void Update() {
		if(SaveManager.debugMode) {
			if(!debugRoot.gameObject.activeSelf) {
				debugRoot.gameObject.SetActive(true);
			}

			if(Melderel.SceneManager.loadedScene != null) {
				string levelName = string.Empty;
				if(Melderel.SceneManager.loadedScene != null) {
					levelName = Melderel.SceneManager.loadedScene.level.name;
				}

				string checkpointName = string.Empty;
				if(Melderel.SceneManager.respawnCheckpoint != null) {
					checkpointName = Melderel.SceneManager.respawnCheckpoint.name;
				}

				// A missing checkpoint leaves its part empty, giving for example "Level1 |  |
				// v2.02.0".
				debugLabel.text = levelName + " | " + checkpointName + " | v2.02.0";
			}
		} else {
			if(debugRoot.gameObject.activeSelf) {
				debugRoot.gameObject.SetActive(false);
			}
		}
	}
}
