/*
 * Tracks whether one puzzle step is completed and reports each change through its events. A
 * Complete call is ignored if it comes less than minCompleteTime seconds after the previous
 * accepted call. Otherwise an attached ConditionChecker may refuse it; the condition then ends
 * uncompleted, and the checker reevaluates the set either way.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using System;

public class Condition : MonoBehaviour
{
	public float minCompleteTime = 0f;

	private float lastCompleteTime = 0f;

	[Serializable] public class TriggerEvent: UnityEvent {};

	public ConditionChecker conditionChecker{ get{ return _conditionChecker;}}
	protected ConditionChecker _conditionChecker;

	public void SetConditionChecker(ConditionChecker conditionChecker)
	{
		_conditionChecker = conditionChecker;
	}

    public bool completed{ get{ return _completed;}}
	protected bool _completed;
		
    [SerializeField]
    [FormerlySerializedAs("onComplete")]
	protected TriggerEvent m_onComplete = new TriggerEvent();

	public TriggerEvent onComplete { get { return m_onComplete; } set { m_onComplete = value; } }

	[SerializeField]
	[FormerlySerializedAs("onUncomplete")]
	protected TriggerEvent m_onUncomplete = new TriggerEvent();

	public TriggerEvent onUncomplete { get { return m_onUncomplete; } set { m_onUncomplete = value; } }

    [SerializeField]
    [FormerlySerializedAs("onBlocked")]
    protected TriggerEvent m_onBlocked = new TriggerEvent();

    public TriggerEvent onBlocked { get { return m_onBlocked; } set { m_onBlocked = value; } }

    public void Complete()
	{
		// Uses unscaled time since startup, and lastCompleteTime starts at 0. With minCompleteTime
		// 0.5, of two calls at 10.0 s and 10.3 s only the first counts, and any call in the first
		// half second is ignored.
		if (Time.realtimeSinceStartup - lastCompleteTime < minCompleteTime)
			return;
		
		lastCompleteTime = Time.realtimeSinceStartup;
		if (_conditionChecker != null && !_conditionChecker.CheckCondition(this))
		{
			// A refused call fires onBlocked if the condition was not completed, or onUncomplete
			// if it was.
			if (!_completed)
			{
				m_onBlocked.Invoke ();
			}
			else
			{
				m_onUncomplete.Invoke ();
			}
			_completed = false;
			_conditionChecker.CheckCompletion ();
		}
		else
		{		
			_completed = true;
			if (_conditionChecker != null)
			{
				_conditionChecker.CheckCompletion ();
			}

			m_onComplete.Invoke ();
		}

	}

	/// <summary>
	/// Unlike Complete, this does not notify the checker.
	/// </summary>
	public void Uncomplete()
	{
		_completed = false;
		m_onUncomplete.Invoke ();
	}

}
