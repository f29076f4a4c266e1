using UnityEngine;

[ExecuteInEditMode]
public class DebugLayerMask : MonoBehaviour
{
	public int layerMaskIndex;
	
	// Update is called once per frame
	void Update ()
	{
		// Runs in edit mode too; the field is overwritten every frame.
		layerMaskIndex = gameObject.layer;
	}
}
