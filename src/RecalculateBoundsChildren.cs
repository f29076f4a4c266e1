/*
 * Whenever enabled, including in the editor, walks this object and all its descendants and
 * recalculates the bounds of each shared mesh it finds.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RecalculateBoundsChildren : MonoBehaviour
{
	private int index;
	
	void OnEnable()
	{
		RecalculateBounds(this.transform);
	}
	
	void RecalculateBounds(Transform trs)
	{
		if(trs == null)
		{
			return ;
		}

		MeshFilter mf = trs.gameObject.GetComponent<MeshFilter>();
		if(mf != null && mf.sharedMesh != null)
		{
			// Acts on the shared mesh, so every object using that mesh sees the new bounds.
			mf.sharedMesh.RecalculateBounds();
		}
		
		if(trs.childCount == 0)
		{
			return ;
		}
		
		foreach(Transform child in trs)
		{
			RecalculateBounds(child);
		}
	}
}
