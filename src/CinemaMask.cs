/*
 * Builds a letterbox mesh with one bar across the top and one across the bottom of a rectangle
 * centred on the object, and the bar height grows with progress. Init gets the mesh components and
 * assigns a black material when none is set. UpdateMesh writes meshFilter, so Init must run first.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class CinemaMask : MonoBehaviour
{
	public float maxHeight = 0.3f;
	public Rect rectangle;
	public float progress;
	
	private MeshFilter meshFilter;
	private MeshRenderer meshRenderer;
	private Mesh mesh;
	
	public void Init()
	{
		if(meshFilter == null)
		{
			meshFilter = GetComponent<MeshFilter>();
		}	
		
		if(meshRenderer == null)
		{
			meshRenderer = GetComponent<MeshRenderer>();
		}
		
		// A new material is only made when none is assigned, so one set in the inspector is kept.
		if(meshRenderer.sharedMaterial == null)
		{
			meshRenderer.sharedMaterial = new Material(Shader.Find("Melderel/Color"));
			meshRenderer.sharedMaterial.SetColor("_Color", Color.black);
		}
	}
	
	public void UpdateMesh()
	{
		// The mesh is allocated on the first call and rewritten on later ones.
		if(mesh == null)
		{
			mesh = new Mesh();
		}
		
		float hWidth = rectangle.width * 0.5f;
		float hHeight = rectangle.height * 0.5f;
		
		float height = progress * maxHeight;
		
		// Each bar is hHeight * progress * maxHeight tall, e.g. height 10, progress 1, maxHeight
		// 0.3 gives hHeight 5 and a top bar from y 5 down to y 3.5.
		Vector3[] vertices = new Vector3[]
		{
			new Vector3(-hWidth, hHeight, 0),
			new Vector3(hWidth, hHeight, 0),
			new Vector3(hWidth, hHeight - hHeight * height, 0),
			new Vector3(-hWidth, hHeight - hHeight * height, 0),
			
			new Vector3(-hWidth, -hHeight + hHeight * height, 0),
			new Vector3(hWidth, -hHeight + hHeight * height, 0),
			new Vector3(hWidth, -hHeight, 0),
			new Vector3(-hWidth, -hHeight, 0)
		};
		
		// Two triangles per bar: 0-1-3 and 1-2-3 fill the top bar, and 4-5-7 and 5-6-7 fill the
		// bottom bar.
		int[] polys = new int[]
		{
			0, 1, 3,
			1, 2, 3,
			
			4, 5, 7,
			5, 6, 7
		};
		
		mesh.vertices = vertices;
		mesh.triangles = polys;
		mesh.RecalculateBounds();
		
		meshFilter.sharedMesh = mesh;
	}
}
