/*
 * Every frame drives a group's shared transform from this object's world position, z rotation and
 * local scale, each combined with its offset.
 */
using UnityEngine;
using SVGImporter.Rendering;

public class UvMapperGroupPositionControll : MonoBehaviour
{
	public UVMapperGroup2D group;
	public Vector2 positionOffset = Vector2.zero;
	public float rotationOffset = 0;
	public Vector2 scaleOffset = Vector2.one;

	void Update () 
	{
		if(group == null)
			return;
	
		Vector2 position = new Vector2(transform.position.x, transform.position.y) + positionOffset;
		float rotation =  transform.rotation.eulerAngles.z + rotationOffset;
		Vector2 scale = new Vector2(transform.localScale.x, transform.localScale.y);
		// The scale offset multiplies per axis: local scale (2,1) with offset (0.5,3) gives (1,3).
		scale.Scale(scaleOffset);
		
		group.vrTransform.TRS(position, rotation, scale);
	}
}
