/*
 * Keeps a hidden template of a puzzle and replaces the live copy with a fresh clone. This happens
 * on Awake, on each respawn of the checkpoint found through Melderel.SceneManager, and on every
 * Restart call. The onRespawn listener is removed in OnDestroy and in Deactivate.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;

public class PuzzleRestart : MonoBehaviour
{
	public CheckpointAsset checkpointAsset;
	public GameObject resetTarget;
	
	protected Checkpoint checkpoint;
	
	void Awake ()
	{
		checkpoint = Melderel.SceneManager.GetCheckpoint (checkpointAsset);
		
		if (checkpoint != null)
		{
			checkpoint.onRespawn.AddListener (OnRespawn);
		}
		
		Restart();
	}

    GameObject instance;
	bool isCloning;

	void OnDestroy ()
	{
		if (checkpoint != null)
		{
			checkpoint.onRespawn.RemoveListener (OnRespawn);
		}
	}
	
	void OnRespawn (Checkpoint checkpoint)
	{
		Restart();
	}

	public void Deactivate()
	{
		if (checkpoint != null)
		{
			checkpoint.onRespawn.RemoveListener (OnRespawn);
		}
    }

	public void Restart()
	{
        if (resetTarget == null)
        {
            return;
        }

		// Without this guard, resetting this object's own GameObject would deactivate the object
		// running the restart.
		if (resetTarget.gameObject == gameObject)
		{
			Debug.LogError ("You cannot instantiate your self!!!");
			return;
		}
        
		if (instance != null)
		{
            // The previous clone is destroyed so only one live copy exists.
            Destroy(instance);
        }
        // Deactivating the template first makes the clone start inactive. It is parented with its
        // local transform kept, then activated, while the template stays hidden.
        resetTarget.SetActive(false);
        instance = Instantiate<GameObject> (resetTarget);
        instance.transform.SetParent(resetTarget.transform.parent, false);
        instance.gameObject.SetActive(true);
	}
}
