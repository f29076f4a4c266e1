/*
 * Every frame, including in the editor, gives renderers below this object increasing sorting
 * orders in hierarchy order, starting at layerIndexStart. Children that carry their own
 * SpriteSorter are skipped together with their subtrees.
 */
using UnityEngine;


[ExecuteInEditMode]
public class SpriteSorter : MonoBehaviour 
{	
	/// <summary>
	/// Static counter shared by every SpriteSorter and reset at the start of each pass.
	/// </summary>
	private static int LayerIndex = 0;
	public int layerIndexStart;
	public bool sort = true;
	
	void Update () 
	{
		Sort();
	}

	private void Sort()
	{
		if(!sort) return;

		LayerIndex = layerIndexStart;
		Sort(this.transform);
	}

	private void Sort(Transform trans)
	{
		if(trans.childCount > 0)
		{
			foreach(Transform child in trans)
			{
				if(child.GetComponent<Renderer>() != null)
				{
					SpriteSorter s = child.GetComponent<SpriteSorter>();
					if(s != null)
					{
						continue;
					}
					else 
					{
						child.GetComponent<Renderer>().sortingOrder = LayerIndex++;
					}
				}
				
				if(child.GetComponent<SpriteSorter>() == null) Sort(child);
			}
		}
	}
}
