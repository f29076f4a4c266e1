/*
 * Flips the linked condition, though Complete may still be throttled or refused.
 */
using UnityEngine;

public class ConditionToggle : MonoBehaviour 
{
	public Condition condition;

	public void Toggle()
	{
		if (condition.completed)
			condition.Uncomplete ();
		else
			condition.Complete ();
	}
}
