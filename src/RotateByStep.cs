/*
 * Rotates the object one step per press, cycling step through 0..stepsCount-1. Each frame the Z
 * rotation eases toward targetRotation. After every step change and every SetTarget call,
 * onComplete fires if step equals targetStep and onUncomplete otherwise. Listeners therefore get
 * the state on every change, not only on transitions.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class RotateByStep : UIBehaviour, IPointerDownHandler
{
	public int step;
	public float targetRotation;

	public int stepsCount = 4;

	public int targetStep = 1;
	
	[UnityEngine.Serialization.FormerlySerializedAs("onComplete")]
	[SerializeField]
	protected TriggerEvent m_onComplete = new TriggerEvent ();
	public TriggerEvent onComplete {
		get { return m_onComplete; }
		set { m_onComplete = value; }
	}

	[UnityEngine.Serialization.FormerlySerializedAs("onUncomplete")]
	[SerializeField]
	protected TriggerEvent m_onUncomplete = new TriggerEvent ();
	public TriggerEvent onUncomplete {
		get { return m_onUncomplete; }
		set { m_onUncomplete = value; }
	}

	[UnityEngine.Serialization.FormerlySerializedAs("onTap")]
	[SerializeField]
	protected TriggerEvent m_onTap = new TriggerEvent ();
	public TriggerEvent onTap {
		get { return m_onTap; }
		set { m_onTap = value; }
	}

	[System.Serializable]
	public class TriggerEvent : UnityEvent
	{
		public TriggerEvent ()
		{
		}
	}

	void Awake ()
	{
		// Start angle from the initial step, negative to match the direction NextStep turns; step
		// 1 of 4 gives -90.
		targetRotation = -(float)step / stepsCount * 360;
		
		CheckCompletion();
    }

	public void OnPointerDown (PointerEventData eventData)
	{
		NextStep ();
		
		onTap.Invoke();

	}

    public void NextStep()
    {
        step = (step + 1) % stepsCount;
        
		// Unlike step, targetRotation is not wrapped: with 4 steps it runs -90, -180, -270, -360,
		// -450. As a quaternion, -360 is the same pose as 0.
		targetRotation -= 360f / stepsCount;
		
		CheckCompletion ();
	}

	public void SetTarget (int newTargetStep)
	{
		targetStep = newTargetStep;
		
		CheckCompletion();
	}

	void CheckCompletion ()
	{
		if (step == targetStep)
		{
			onComplete.Invoke ();
		}
		else
		{
			onUncomplete.Invoke ();
		}
	}
	
	void Update ()
	{
		// A lerp factor of deltaTime*10 closes about a sixth of the remaining angle per frame at
		// 60 fps, giving an ease-out.
		transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0, 0, targetRotation), Time.deltaTime * 10);
	}

}
