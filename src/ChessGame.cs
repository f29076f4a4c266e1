/*
 * Runs a one-round match between the player and a timed opponent coroutine. The player spawns
 * left-side figures with three buttons, and the coroutine spawns right-side figures. Each player
 * spawn disables the three button colliders for two seconds and triggers a cooldown animation;
 * ResetButtons then fires onCoolDownEnd and enables them again. StartGame must be called before
 * the opponent spawns anything. A score for either side ends the game through EndGame, which hides
 * the buttons, stops the coroutine and blocks any further win event.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Serialization;
using UnityEngine.Events;

public class ChessGame : MonoBehaviour 
{
	public Spawner leftHorseSpawner;
	public Spawner leftTowerSpawner;
	public Spawner leftKingSpawner;
	public Spawner rightHorseSpawner;
	public Spawner rightTowerSpawner;
	public Spawner rightKingSpawner;

	public Collider2D horseButton;
	public Collider2D towerButton;
	public Collider2D kingButton;

	public Animator coolDownAnimator;

	public GameObject horseButtonBackground;
	public GameObject towerButtonBackground;
	public GameObject kingButtonBackground;

	private int melderelScore;
	private int kingScore;
	private bool gameEnded;

	[System.Serializable] public class TriggerEvent: UnityEvent{};

	#region MelderelScoresEvent
	[SerializeField]
	[FormerlySerializedAs("onMelderelScores")]
	protected TriggerEvent m_onMelderelScores = new TriggerEvent();

	public TriggerEvent onMelderelScores { get { return m_onMelderelScores; } set { m_onMelderelScores = value; } }
	#endregion

	#region KingScoresEvent
	[SerializeField]
	[FormerlySerializedAs("onKingScores")]
	protected TriggerEvent m_onKingScores = new TriggerEvent();

	public TriggerEvent onKingScores { get { return m_onKingScores; } set { m_onKingScores = value; } }
	#endregion

	#region MelderelWinsEvent
	[SerializeField]
	[FormerlySerializedAs("onMelderelWins")]
	protected TriggerEvent m_onMelderelWins = new TriggerEvent();

	public TriggerEvent onMelderelWins { get { return m_onMelderelWins; } set { m_onMelderelWins = value; } }
	#endregion

	#region KingWinsEvent
	[SerializeField]
	[FormerlySerializedAs("onKingWins")]
	protected TriggerEvent m_onKingWins = new TriggerEvent();

	public TriggerEvent onKingWins { get { return m_onKingWins; } set { m_onKingWins = value; } }
	#endregion

	#region CoolDownEndEvent
	[SerializeField]
	[FormerlySerializedAs("onCoolDownEnd")]
	protected TriggerEvent m_onCoolDownEnd = new TriggerEvent();

	public TriggerEvent onCoolDownEnd { get { return m_onCoolDownEnd; } set { m_onCoolDownEnd = value; } }
	#endregion

	/// <summary>
	/// The opponent's draw order; a lastArrayIndex of -1 means nothing has been drawn yet.
	/// </summary>
	private int[] figureIndex = new int[] {0, 1, 2};
	private int lastArrayIndex = -1;


	public void StartGame()
	{
		// Started by name so that StopCoroutine("KingAI") in EndGame can stop it; Unity's string
		// form of StopCoroutine only affects coroutines that were started by string.
		StartCoroutine ("KingAI");
	}

	public void KingScores()
	{
		kingScore++;
		// With a threshold of 1, the first point always reaches it and ends the game through
		// KingWins.
		if (kingScore >= 1)
		{
			KingWins ();
			return;
		}
		m_onKingScores.Invoke ();
	}

	public void MelderelScores()
	{
		melderelScore++;
		if (melderelScore >= 1)
		{
			MelderelWins ();
			return;
		}
		m_onMelderelScores.Invoke ();
	}

	public void KingWins()
	{
		// gameEnded ensures that only the first win, from either side, ends the game and fires its
		// event.
		if (gameEnded)
			return;

		EndGame ();
		m_onKingWins.Invoke ();
	}

	public void MelderelWins()
	{
		if (gameEnded)
			return;

		EndGame ();
		m_onMelderelWins.Invoke ();
	}

	private void EndGame()
	{
		horseButton.gameObject.SetActive (false);
		towerButton.gameObject.SetActive (false);
		kingButton.gameObject.SetActive (false);
		StopCoroutine ("KingAI");
		gameEnded = true;
	}

	public void SpawnHorse()
	{
		SpawnFigure (ChessFigure.ChessType.Horse, true);
		coolDownAnimator.SetTrigger ("CoolDownTrigger");
	}

	public void SpawnTower()
	{
		SpawnFigure (ChessFigure.ChessType.Tower, true);
		coolDownAnimator.SetTrigger ("CoolDownTrigger");
	}

	public void SpawnKing()
	{
		SpawnFigure (ChessFigure.ChessType.King, true);
		coolDownAnimator.SetTrigger ("CoolDownTrigger");
	}

	/// <summary>
	/// Only a left-side spawn locks the buttons; the right-side spawns from KingAI leave them
	/// unchanged.
	/// </summary>
	private void SpawnFigure(ChessFigure.ChessType type, bool leftSide)
	{
		if (leftSide)
		{
			switch (type)
			{
				case ChessFigure.ChessType.Horse:
					leftHorseSpawner.Spawn (true);
				break;
				case ChessFigure.ChessType.Tower:
					leftTowerSpawner.Spawn (true);
				break;
				case ChessFigure.ChessType.King:
					leftKingSpawner.Spawn (true);
				break;
			}

			horseButton.enabled = false;
			towerButton.enabled = false;
			kingButton.enabled = false;

			Invoke ("ResetButtons", 2f);
		}
		else
		{
			
			switch (type)
			{
				case ChessFigure.ChessType.Horse:
					rightHorseSpawner.Spawn (true);
				break;
				case ChessFigure.ChessType.Tower:
					rightTowerSpawner.Spawn (true);
				break;
				case ChessFigure.ChessType.King:
					rightKingSpawner.Spawn (true);
				break;
			}
		}
	}

	private IEnumerator KingAI()
	{
		while (true)
		{
			// The first spawn comes 3.5 s after StartGame and another follows every 3.5 s until
			// EndGame stops the loop.
			yield return new WaitForSeconds (3.5f);
			SpawnFigure (GetRandomFigure(), false);
		}
	}

	/// <summary>
	/// Reads figureIndex in sequence. It calls Randomizers.Shuffle on the array and restarts at 0
	/// before the first read and again after all three entries have been read. Entries 0, 1 and 2
	/// map to horse, tower and king, and any other value also gives king; if the array reads
	/// {2,0,1}, the next three spawns are king, horse, tower.
	/// </summary>
	private ChessFigure.ChessType GetRandomFigure()
	{
		if (lastArrayIndex == -1 || lastArrayIndex >= figureIndex.Length)
		{
			Randomizers.Shuffle<int> (figureIndex);
			lastArrayIndex = 0;
		}

		switch (figureIndex[lastArrayIndex++])
		{
			case 0:
				return ChessFigure.ChessType.Horse;
			case 1:
				return ChessFigure.ChessType.Tower;
			case 2:
				return ChessFigure.ChessType.King;
			default:
				return ChessFigure.ChessType.King;
		}
	}

	private void ResetButtons()
	{
		// The event fires before the buttons become clickable again.
		m_onCoolDownEnd.Invoke ();

		horseButton.enabled = true;
		towerButton.enabled = true;
		kingButton.enabled = true;
	}
}
