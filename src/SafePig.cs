/*
 * Handles trigger colliders for a moving platform. StartMoving destroys the touching object and,
 * on first activation, starts the ElevatorPlatform and activeAudio. It also hides the trigger
 * reached previously, with counter stepping through triggers.
 */
using UnityEngine;
using System.Collections.Generic;

public class SafePig : MonoBehaviour
{
	ElevatorPlatform elevator;
	MoveToPosition moveToPosition;
	public List<GameObject> triggers = new List<GameObject>();

	private int counter = -1;

	public AudioSource activeAudio;

	void Awake ()
	{
		moveToPosition = GetComponent<MoveToPosition>();
		elevator = GetComponent<ElevatorPlatform>();
	}

	public void StartMoving(Collider2D collider)
	{
		Destroy(collider.gameObject);
		if (!elevator.movementActivated)
		{
			GetComponent<ElevatorPlatform>().ActivateMovement();
			activeAudio.Play();
		}

		// counter starts at -1, so the first call hides nothing and the second hides triggers[0].
		if (counter >= 0)
		{
			triggers[counter].SetActive(false);
		}

		// Clamping holds counter at the last index, so later calls keep hiding that same trigger.
		counter = Mathf.Clamp(counter + 1, 0, triggers.Count - 1);
	}

	public void DestroyCoin (Collider2D collider)
	{
		Destroy(collider.gameObject);
	}
}
