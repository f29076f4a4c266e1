/*
 * Groups Condition components and decides when the whole set is solved. Each registered condition
 * points back to this checker: it asks CheckCondition before completing and calls CheckCompletion
 * afterwards. Without order dependency, the set is solved once every non-null condition is
 * completed. With it, conditions must complete in list order, orderIndex marks how far the
 * sequence has got, and a wrong step uncompletes everything and starts over.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using System.Collections.Generic;

public class ConditionChecker : UIBehaviour
{
	[Tooltip("Conditions will be checked by order. If false condition will be found, puzzle should be reseted. OnOrderReset event will be called.")]
	public bool orderDependent;
	protected int orderIndex;

	[Tooltip("When true, conditions are automatically loaded from children. Rather not use, when using order dependency!")]
	public bool	findSlotsInChildrens = true;

	[Tooltip("Conditions you want to add to Checker. For example if they are on other object, you want to use order or you don't want to add all children automatically.")]
	public List<Condition> customConditions = new List<Condition>();

	protected List<Condition> conditions = new List<Condition>();



	[System.Serializable] public class OnCompleteEvent: UnityEvent {};

	[SerializeField]
	[FormerlySerializedAs("onComplete")]
	protected OnCompleteEvent m_onComplete = new OnCompleteEvent();
	public OnCompleteEvent onComplete { get { return m_onComplete; } set { m_onComplete = value; } }

	[System.Serializable] public class OnOrderProgress : UnityEvent<float> { };

	[SerializeField]
	[FormerlySerializedAs("onOrderProgress")]
	protected OnOrderProgress m_onOrderProgress = new OnOrderProgress();
	public OnOrderProgress onOrderProgress { get { return m_onOrderProgress; } set { m_onOrderProgress = value; } }

	[System.Serializable] public class OnOrderReset : UnityEvent { };

	[SerializeField]
	[FormerlySerializedAs("onOrderReset")]
	protected OnOrderReset m_onOrderReset = new OnOrderReset();
	public OnOrderReset onOrderReset { get { return m_onOrderReset; } set { m_onOrderReset = value; } }

	protected override void Awake()
	{
		base.Awake();
		if (findSlotsInChildrens)
		{
			// Children are appended to the custom list rather than merged, and AddCondition does
			// not skip duplicates, so a child that is also listed by hand is registered twice.
			customConditions.AddRange(GetComponentsInChildren<Condition>());
		}
		for (int i = 0; i < customConditions.Count; i++)
		{
			AddCondition(customConditions[i]);
		}
		if (conditions.Count == 0)
		{
			Debug.LogWarning("The jigsaw is empty. Setup some slots.", this);
		}
	}

    public void AddCondition(Condition condition)
    {
		if (condition == null)
			return;
		
        condition.SetConditionChecker(this);
		conditions.Add(condition);
    }

	public void UpdateConditions()
	{
		for (int i = 0; i < conditions.Count; i++)
		{
			conditions[i].SetConditionChecker(this);
		}
	}

	public void RemoveCondition(Condition condition)
	{
		if (condition == null)
			return;
		
		if (conditions.Contains(condition))
		{
			condition.SetConditionChecker(null);
			conditions.Remove(condition);
	    }
    }

	public void ClearConditions()
	{
		while (conditions.Count > 0)
		{
			RemoveCondition (conditions[0]);
		}
	}

    public void UncompleteAllConditions()
    {
		Debug.Log ("UncompleteAllConditions");
		// orderIndex is reset before the onUncomplete events fire.
		orderIndex = 0;
        for (int i = 0; i < conditions.Count; i++)
        {
			if (conditions[i] == null)
			{
				continue;
			}
			if (conditions[i].completed)
            {
	            conditions[i].Uncomplete();
            }
		}
    }

	/// <summary>
	/// Unordered, any registered condition passes. Ordered, only an uncompleted condition at index
	/// 0 to orderIndex passes: with orderIndex 1 and the first condition done, only the second one
	/// passes, and completed or later conditions are refused.
	/// </summary>
	public bool CheckCondition(Condition condition)
	{
		bool found = false;
		if (!orderDependent)
		{
		    for (int i = 0; i < conditions.Count; i++)
	        {
				if (conditions[i] == null)
					continue;

	            if (conditions[i] == condition)
				{
					found = true;
				}
	        }
		}
		else
		{
	        for (int i = 0; i <= orderIndex; i++)
	        {
				if (conditions[i] == null)
					continue;

	            if (conditions[i].completed)
					continue;

	            if (conditions[i] == condition)
				{
					found = true;
				}
	        }
		}

        return found;
  	}

	public void CheckCompletion()
	{
		// Nothing is evaluated while the checker is inactive or disabled.
		if (!isActiveAndEnabled)
			return;		
		
		if (!orderDependent)
		{
		    for (int i = 0; i < conditions.Count; i++)
		    {
				if (conditions[i] == null)
				{
					continue;
				}
				if (!conditions[i].completed)
				{
					return;
				}
		    }
			Debug.Log("ConditionChecker completed", this);
		    m_onComplete.Invoke();
		}

		else
		{
			
	        // If any entry from 0 to orderIndex is uncompleted, for example after an out-of-order
	        // Complete was refused, every condition is uncompleted and onOrderReset fires.
	        // Otherwise orderIndex advances: with four conditions, the first three correct steps
	        // report progress 0.25, 0.5 and 0.75, and the fourth fires onComplete instead.
	        for (int i = 0; i <= orderIndex; i++)
	        {
				if (conditions[i] == null)
				{
					continue;
				}
				if (!conditions[i].completed)
	            {
	                UncompleteAllConditions();
					m_onOrderReset.Invoke();
					orderIndex = 0;
	                return;
	            }

	        }

	        if (orderIndex + 1 < conditions.Count)
	        {
				orderIndex++;
				m_onOrderProgress.Invoke(Mathf.Clamp01((float)orderIndex / (float)conditions.Count));
	        }
	        else
	        {
	            Debug.Log("ConditionChecker by order completed");
	            m_onComplete.Invoke();
	        }
		}
            
    }
}
