/*
 * Every frame copies this group's vrTransform into the vrTransform of each assigned UVMapper2D,
 * skipping null entries, so that all of them share one UV projection.
 */
using UnityEngine;
using SVGImporter.Rendering;

public class UVMapperGroup2D : MonoBehaviour
{
	public UVMapper2D[] uvMappers;
	public SVGTransform2D vrTransform;
	
	void Update()
	{
		UpdateTransforms();
	}
	
	protected void UpdateTransforms()
	{
		if(uvMappers == null || uvMappers.Length == 0)
		{
			return;
		}
		
		for(int i = 0; i < uvMappers.Length; i++)
		{
			if(uvMappers[i] == null)
			{
				continue;
			}
			
			Matrix4x4 matrix = uvMappers[i].transform.worldToLocalMatrix;
			
			uvMappers[i].vrTransform.SetTransform(vrTransform);
		}
	}
}
