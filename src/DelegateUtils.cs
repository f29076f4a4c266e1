/*
 * Checks whether an action appears in a multicast delegate's invocation list by comparing each
 * entry in turn; a null source, a null action or an empty list gives false.
 */
using UnityEngine;

public static class DelegateUtils
{
	public static bool IsRegistered(System.Delegate source, System.Action compare)
	{
		if(source == null || compare == null)
			return false;

		System.Delegate[] list = source.GetInvocationList();
		if(list == null || list.Length == 0)
			return false;

		for(int i = 0; i < list.Length; i ++)
		{
			// Delegate equality compares target and method, so a separately created delegate for
			// the same method on the same object still matches.
			if(list[i] == compare)
				return true;
		}

		return false;
	}


	/// <summary>
	/// Same search for one-argument actions; the source stays untyped so any delegate field can be
	/// passed.
	/// </summary>
	public static bool IsRegistered<T>(System.Delegate source, System.Action<T> compare)
	{
		if(source == null || compare == null)
			return false;
		
		System.Delegate[] list = source.GetInvocationList();
		if(list == null || list.Length == 0)
			return false;
		
		for(int i = 0; i < list.Length; i ++)
		{
			if(list[i] == compare)
				return true;
		}
		
		return false;
	}
}
