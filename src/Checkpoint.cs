/*
 * Tracks one checkpoint's visited state against saved level progress and reacts when the character
 * enters its trigger. Awake reads the save by the asset's level and checkpoint GUIDs. For a stage
 * saved earlier it fires onTrigger at once, then subscribes to the scene's first-spawn event.
 * Until that event arrives, entry only raises onEnter. After it, entry can move the respawn
 * checkpoint forward, save a first visit and report analytics once per instance.
 */
using UnityEngine;
using Melderel;
using UnityEngine.Events;

public class Checkpoint : MonoBehaviour 
{
	public CheckpointAsset checkpointAsset;
    public Transform spawnPoint;
	private bool _tracked;
	private bool _visited = false;

	private string levelGUID;
	private string checkpointGUID;
	/// <summary>
	/// Save record for this level, replaced by the result of SaveManager.AddLevel on the first
	/// visit.
	/// </summary>
	private LevelData levelData;
	private LevelStageData levelStageData;

    /// <summary>
    /// Set by the first-spawn event. Until then OnTriggerEnter2D skips respawn, save and analytics
    /// work and only fires onEnter.
    /// </summary>
    private bool firstSpawned = false;

    /// <summary>
    /// FormerlySerializedAs lets data serialized under the old name load into this m_ field.
    /// </summary>
    [UnityEngine.Serialization.FormerlySerializedAs("onRespawn")][SerializeField] protected CheckpointEvent m_onRespawn = new CheckpointEvent();
    public CheckpointEvent onRespawn { get { return m_onRespawn; } set { m_onRespawn = value; } }

    [UnityEngine.Serialization.FormerlySerializedAs("onTrigger")][SerializeField] protected CheckpointEvent m_onTrigger = new CheckpointEvent();
	public CheckpointEvent onTrigger { get { return m_onTrigger; } set { m_onTrigger = value; } }

    [UnityEngine.Serialization.FormerlySerializedAs("onUnlock")][SerializeField] protected CheckpointEvent m_onUnlock = new CheckpointEvent();
    public CheckpointEvent onUnlock { get { return m_onUnlock; } set { m_onUnlock = value; } }

    [UnityEngine.Serialization.FormerlySerializedAs("onEnter")][SerializeField] protected CheckpointEvent m_onEnter = new CheckpointEvent();
	public CheckpointEvent onEnter { get { return m_onEnter; } set { m_onEnter = value; } }


	public bool visited { get { return _visited; } }

	[System.Serializable]
	public class CheckpointEvent : UnityEvent<Checkpoint> { }

	void Awake () 
	{
		_visited = false;

		levelGUID = checkpointAsset.level.guid;
		checkpointGUID = checkpointAsset.guid;

		levelData = SaveManager.GetLevel(levelGUID);
		if(levelData != null) 
		{
			levelStageData = levelData.GetLevelStageData(checkpointGUID);
			
			// A stored stage for this checkpoint GUID means it was reached in an earlier session,
			// so it starts visited.
			if(levelStageData != null)
			{
				_visited = true;
				onTrigger.Invoke(this);
			}
		}

        // Removed again in OnDestroy so the static event does not keep calling a destroyed
        // checkpoint.
        SceneManager.OnFirstSpawn += OnFirstSpawn;
	}

    void OnDestroy()
    {
        SceneManager.OnFirstSpawn -= OnFirstSpawn;
    }

    void OnFirstSpawn(CALDAZACharacterController character, Checkpoint checkpoint)
    {
        firstSpawned = true;
    }
	
	void OnTriggerEnter2D(Collider2D collider) 
	{
		CALDAZACharacterController characterController = collider.attachedRigidbody.GetComponent<CALDAZACharacterController>();

		if(characterController != null)
		{
			if(firstSpawned)
			{
                if (SceneManager.gameType != SceneManager.GameType.CHALLENGE)
                {
                    if (checkpointAsset.type == CheckpointType.NORMAL || checkpointAsset.type == CheckpointType.ENDING)
                    {
                        // Entries less than one second of real time after the character's last
                        // respawn leave the flag unset.
                        if (Time.realtimeSinceStartup - characterController.lastRespawnTime > 1)
                        {
                            characterController.caldazaAnimationController.piss = true;
                        }

                    }
                }

                int respawnIndex = SceneManager.loadedScene.level.GetCheckpointIndex(SceneManager.respawnCheckpointAsset);
                int checkpointIndex = SceneManager.loadedScene.level.GetCheckpointIndex(checkpointAsset);
                // The respawn point only moves forward in level order. With the current respawn at
                // index 2, entering index 1 leaves it, while entering index 4 replaces it.
                if(respawnIndex < checkpointIndex) SceneManager.respawnCheckpointAsset = checkpointAsset;

				if (!_visited)
				{
					_visited = true;
					// The stage is saved before the events fire, so listeners already see it
					// persisted.
					levelData = SaveManager.AddLevel(levelGUID, checkpointGUID);
					SaveManager.Save();

					onTrigger.Invoke(this);
					onUnlock.Invoke(this);
				}

				if (!_tracked)
				{
					// Minutes since the stored lastCheckpointTime baseline. WriteCheckpointTime
					// then resets that baseline, and ClearDeaths resets the death count sent with
					// it.
					int minutes = AnalyticsManager.GetMinutesFromSeconds(Time.realtimeSinceStartup) - AnalyticsManager.lastCheckpointTime;
					AnalyticsManager.CompletedCheckpoint(checkpointAsset.level.name, checkpointAsset.name, minutes, AnalyticsManager.deaths);
					AnalyticsManager.ClearDeaths();
					AnalyticsManager.WriteCheckpointTime();
					// _tracked is held per instance and not saved, so a fresh instance reports
					// again.
					_tracked = true;
				}
			}

			onEnter.Invoke(this);
			
		}
	}

    void OnTriggerExit2D(Collider2D collider) {
        //fix issue where character could die while pissing and would never stop.

        CALDAZACharacterController characterController = collider.attachedRigidbody.GetComponent<CALDAZACharacterController>();
        // Only clears the flag while the idle type is PISS; leaving the trigger has no other
        // effect.
        if (characterController != null && characterController.caldazaAnimationController.idleType == IDLE_TYPE.PISS)
        {
            characterController.caldazaAnimationController.piss = false;
        }
    }
}
