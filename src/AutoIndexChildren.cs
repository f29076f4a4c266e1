/*
 * On Start, appends a running index to this object's name and to every descendant's, depth-first,
 * so the root gets index 0.
 */
using UnityEngine;

public class AutoIndexChildren : MonoBehaviour
{
	private int index;
	
	void Start()
	{
		RenameChildren(this.transform);
	}
	
	void RenameChildren(Transform trs)
	{
		if(trs == null)
		{
			return ;
		}
		
		trs.name = trs.name + " " + index;
		index ++;
		
		if(trs.childCount == 0)
		{
			return ;
		}
		
		foreach(Transform child in trs)
		{
			RenameChildren(child);
		}
	}
}
