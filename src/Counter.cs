/*
 * Counts up to counterLimit and fires onComplete once, when Increment or SetCounter first reaches
 * the limit; with the default limit of 3, that is the third Increment. Later calls stay silent
 * until Reset. Decrement stops at zero and never fires the event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class Counter : MonoBehaviour
{
	[System.Serializable]
	public class TriggerEvent : UnityEvent { }

	public int counterLimit = 3;

	private int counter;
	private bool completed;

	[SerializeField]
	[FormerlySerializedAs("onComplete")]
	protected TriggerEvent m_onComplete = new TriggerEvent();

	public TriggerEvent onComplete { get { return m_onComplete; } set { m_onComplete = value; } }

	public void Decrement()
	{
		if (counter > 0)
			counter--;
	}

	public void Increment()
	{
		counter ++;
		CheckLimit ();
	}

	public void Reset()
	{
		counter = 0;
		completed = false;
	}

	public void SetCounter(int counter)
	{
		this.counter = counter;
		CheckLimit ();
	}

	private void CheckLimit()
	{
		if (counter >= counterLimit && !completed)
		{
			completed = true;
			m_onComplete.Invoke ();
		}
	}
}
