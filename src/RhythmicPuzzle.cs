/*
 * Runs a rhythm-tapping puzzle. The Signalization coroutine flashes signalMarker and plays audio
 * in a pattern timed by signalGaps, followed by a pause of gapBetweenSignals, and repeats. The
 * player's first press starts timing, and each later press must land within tolerance of the next
 * gap. A press outside that window, or Update seeing the window pass, calls RhytmFailed. Matching
 * every gap calls RhytmCompleted, which stops the signals and fires onComplete. The collider is
 * enabled only between Activate and Deactivate.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

public class RhythmicPuzzle : MonoBehaviour, IPointerDownHandler
{
	public GameObject signalMarker;

	public AudioSource audioSource;

	[System.Serializable]
	public class TriggerEvent : UnityEvent
	{
		public TriggerEvent ()
		{
		}
	}

	protected bool _completed;

	public bool completed
	{
		get { return _completed; }
	}

	[UnityEngine.Serialization.FormerlySerializedAs("onComplete")]
	[SerializeField]
	protected TriggerEvent m_onComplete = new TriggerEvent ();
	public TriggerEvent onComplete {
		get { return m_onComplete; }
		set { m_onComplete = value; }
	}

	[UnityEngine.Serialization.FormerlySerializedAs("onFailed")]
	[SerializeField]
	protected TriggerEvent m_onFailed = new TriggerEvent ();
	public TriggerEvent onFailed {
		get { return m_onFailed; }
		set { m_onFailed = value; }
	}

	[UnityEngine.Serialization.FormerlySerializedAs("onPressed")]
	[SerializeField]
	protected TriggerEvent m_onPressed = new TriggerEvent ();
	public TriggerEvent onPressed {
		get { return m_onPressed; }
		set { m_onPressed = value; }
	}

	/// <summary>
	/// Seconds since the last accepted press, minus the expected gap each time, so timing drift
	/// does not build up.
	/// </summary>
	protected float timeCounter;

    protected bool started;

	/// <summary>
	/// Index in signalGaps of the gap the next press must match.
	/// </summary>
	protected int inputCounter;

	public System.Collections.Generic.List<float> signalGaps = new System.Collections.Generic.List<float>();

	public float gapBetweenSignals = 2.0f;

	public float signalShotDuration = 0.1f;

	public float tolerance = 0.1f;

    public bool activateOnAwake = true;

	void Awake ()
	{
		GetComponent<Collider2D>().enabled = false;

		if (activateOnAwake)
		{
			Activate();
		}

		signalMarker.SetActive(false);
	}

	public void Activate()
	{
		GetComponent<Collider2D>().enabled = true;
		// Started by name so that StopCoroutine with the same string in Deactivate can stop it.
		StartCoroutine ("Signalization");
    }

	public void Deactivate()
	{
		GetComponent<Collider2D>().enabled = false;
		StopCoroutine ("Signalization");
	}

	IEnumerator Signalization ()
	{
		int signalCounter = 0;
		while (true)
		{
			signalMarker.SetActive (true);

            if (audioSource != null)
            {
                audioSource.Play();
            }

			yield return new WaitForSeconds (signalShotDuration);
			signalMarker.SetActive (false);
			
			// With gaps [0.5, 1.0] and a 0.1 shot: flash, wait 0.4, flash, wait 0.9, flash, then
			// wait gapBetweenSignals and repeat. Flash starts are 0.5 and 1.0 apart, and each
			// pattern shows Count+1 flashes.
			if (signalCounter >= signalGaps.Count)
			{
				yield return new WaitForSeconds (gapBetweenSignals);
				signalCounter = 0;
			}
			else
			{
				yield return new WaitForSeconds (signalGaps[signalCounter] - signalShotDuration);
				signalCounter ++;
			}
		}
	}

	void Update ()
	{
		if (started)
		{
			timeCounter += Time.deltaTime;

			// Letting the late edge of the window pass fails without a press. RhytmFailed clears
			// started, so this fires once.
			if (timeCounter > signalGaps[inputCounter] + tolerance)
			{
				Debug.Log("f0");
				RhytmFailed();
			}	
		}
	}

    public void OnPointerDown (PointerEventData eventData)
    {
		if (completed)
		{
			return;
		}

		m_onPressed.Invoke();

        // The first press only starts the clock, so the player matches gaps between their own
        // presses, not the marker's timing.
        if (!started)
        {
            inputCounter = 0;
            timeCounter = 0;
            started = true;
        }
        else if (timeCounter > signalGaps[inputCounter] - tolerance && timeCounter < signalGaps[inputCounter] + tolerance)
        {
            // Keeps the leftover error, so the next window is measured from the ideal beat rather
            // than the actual press.
            timeCounter -= signalGaps[inputCounter];
            inputCounter ++;

            // Needs Count+1 presses in total: one to start, then one per gap.
            if (inputCounter >= signalGaps.Count)
            {
                RhytmCompleted();
            }
        }
        else
        {
            RhytmFailed();
			Debug.Log("f1");
        }
    }
    
    public void RhytmFailed()
    {
        started = false;

        Debug.Log ("rhytm failed");

		m_onFailed.Invoke();
    }

    public void RhytmCompleted()
    {
        started = false;
		
		_completed = true;

        Debug.Log ("rhytm completed");

        Deactivate();
        signalMarker.SetActive(false);

		m_onComplete.Invoke ();
	}

}
