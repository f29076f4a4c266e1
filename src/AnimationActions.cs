/*
 * Fires the UnityEvent of every action whose name matches, not just the first, either at once or
 * after its delay through a coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class AnimationActions : MonoBehaviour
{
	public AnimationAction[] events;

	public void InvokeAnimationAction(string name)
	{
		if (events == null || events.Length == 0)
		{
			return;
		}

		for (int i = 0; i < events.Length; i ++)
		{
			if(events[i] == null || events[i].actionEvent == null)
			{
				continue;
			}

			if (events[i].name == name)
			{
				if (events[i].delay <= 0f)
				{
					events[i].InvokeAnimationAction();
				}
				else
				{
					// Delayed actions run as this component's coroutines, so disabling or
					// destroying it before the delay ends stops them.
					StartCoroutine(InvokeAnimationActionDelayed(events[i]));
				}
			}
		}
	}

	private IEnumerator InvokeAnimationActionDelayed(AnimationAction action)
	{
		yield return new WaitForSeconds(action.delay);
		action.InvokeAnimationAction();
	}
}

[System.Serializable]
public class AnimationAction
{
	[System.Serializable]
	public class ActionEvent : UnityEvent { }

	public string name;
	public float delay;
	public ActionEvent actionEvent = new ActionEvent();

	public void InvokeAnimationAction()
	{
 		actionEvent.Invoke();
	}
}
