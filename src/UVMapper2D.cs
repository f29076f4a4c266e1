/*
 * Before each render, puts a private copy of sharedMesh into the mesh filter, with UVs projected
 * planarly from the vertex positions through a 2D transform. The copy and its cached vertices are
 * rebuilt only when sharedMesh changes; the UVs are rewritten on every render. A null sharedMesh
 * clears the filter, and the copy is destroyed together with the component.
 */
using UnityEngine;
using SVGImporter.Rendering;


[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
[ExecuteInEditMode]
public class UVMapper2D : MonoBehaviour {
		
	public Mesh sharedMesh;
	public bool worldSpace;
	public SVGTransform2D vrTransform;
	
	/// <summary>
	/// Working transform, rebuilt from vrTransform on each UV update.
	/// </summary>
	protected SVGTransform2D uvTransform = new SVGTransform2D();
	protected Mesh localMesh;
	protected MeshFilter meshFilter;
	/// <summary>
	/// Lets a change of sharedMesh be detected so the copy is rebuilt only then.
	/// </summary>
	protected Mesh lastSharedMesh;
	protected Vector2[] uv;
	protected Vector3[] vertices;
		
	void OnWillRenderObject()
	{
		if(meshFilter == null)
		{
			meshFilter = GetComponent<MeshFilter>();
		}
		
		if(sharedMesh == null)
		{
			meshFilter.sharedMesh = null;
			uv = null;
			vertices = null;
			lastSharedMesh = null;
			return;
		}
		
		if(sharedMesh != lastSharedMesh)
		{
			// Destroys the previous copy before a new one replaces it, so copies don't accumulate.
			DestroyImmediate(localMesh);
			localMesh = CloneMesh(sharedMesh);
			uv = new Vector2[sharedMesh.vertexCount];
			// Vertices are read only here, so edits to sharedMesh's vertex data show up only after
			// a different mesh has been assigned.
			vertices = (Vector3[])localMesh.vertices.Clone();
			lastSharedMesh = sharedMesh;
		}
		
		meshFilter.sharedMesh = UpdateUV(localMesh);
	}
	
	protected Mesh UpdateUV(Mesh mesh)
	{
		int vertexCount = mesh.vertexCount;
		Bounds bounds = mesh.bounds;
		
		uvTransform.SetTransform(vrTransform);
		
		if(worldSpace)
		{
			// In world space the transform is mapped into this object's local frame, so the UVs
			// stay fixed in the world while the object moves.
			uvTransform = SVGTransform2D.DecomposeMatrix(transform.worldToLocalMatrix * vrTransform.matrix);
		}
		
		Quaternion q = Quaternion.Euler(0, 0, -uvTransform.rotation);
		// Inverse scale turns world size into UV units; a zero scale on an axis gives 0 instead of
		// a division by zero, which collapses that axis to 0.5.
		Vector2 uvScale = new Vector2(uvTransform.scale.x == 0 ? 0 : 1 / uvTransform.scale.x, uvTransform.scale.y == 0 ? 0 : 1 / uvTransform.scale.y);
		
		// Each UV is (position − vertex), rotated by −rotation, divided by scale and centred on
		// 0.5: vertex (1,0), position 0, no rotation and scale 2 give (0, 0.5).
		for(int i = 0; i < vertexCount; i++)
		{
			uv[i].x = -vertices[i].x + uvTransform.position.x;
			uv[i].y = -vertices[i].y + uvTransform.position.y;
			uv[i] = q * uv[i];
			uv[i].x *= uvScale.x;
			uv[i].y *= uvScale.y;
			uv[i].x += 0.5f;
			uv[i].y += 0.5f;
		}
		
		mesh.uv = uv;
		return mesh;
	}
	
	protected Mesh CloneMesh(Mesh mesh)
	{		
		if(mesh == null)
		{
			return null;
		}
		
		Mesh newMesh = new Mesh();
		newMesh.name = mesh.name + " Instance";
		newMesh.vertices = (Vector3[])mesh.vertices.Clone();
		newMesh.triangles = (int[])mesh.triangles.Clone();
		
		// Optional channels are copied only when the source has them.
		if(mesh.uv != null && mesh.uv.Length > 0) newMesh.uv = (Vector2[])mesh.uv.Clone();
		if(mesh.uv2 != null && mesh.uv2.Length > 0) newMesh.uv2 = (Vector2[])mesh.uv2.Clone();
		if(mesh.uv3 != null && mesh.uv3.Length > 0) newMesh.uv3 = (Vector2[])mesh.uv3.Clone();
		if(mesh.uv4 != null && mesh.uv4.Length > 0) newMesh.uv4 = (Vector2[])mesh.uv4.Clone();
		if(mesh.colors32 != null && mesh.colors32.Length > 0) newMesh.colors32 = (Color32[])mesh.colors32.Clone();
		if(mesh.normals != null && mesh.normals.Length > 0) newMesh.normals = (Vector3[])mesh.normals.Clone();
		if(mesh.tangents != null && mesh.tangents.Length > 0) newMesh.tangents = (Vector4[])mesh.tangents.Clone();
		
		// Bounds are copied rather than recalculated.
		newMesh.bounds = mesh.bounds;
		
		return newMesh;
	}
	
	/// <summary>
	/// Takes translation from the fourth column, the z angle from the orientation of the z and y
	/// axes, and scale from the lengths of the xy parts of the first two columns.
	/// </summary>
	protected SVGTransform2D DecomposeMatrix(Matrix4x4 matrix)
	{
		Vector4 column4 = matrix.GetColumn(3);
		Vector4 column0 = matrix.GetColumn(0);
		Vector4 column1 = matrix.GetColumn(1);
		Vector4 column2 = matrix.GetColumn(2);
		Vector3 newPosition = new Vector2(column4.x, column4.y);
		Quaternion rotation = Quaternion.LookRotation(new Vector3(column2.x, column2.y, column2.z), new Vector3(column1.x, column1.y, column1.z));
		float newRotation = rotation.eulerAngles.z;
		Vector2 newScale = new Vector2(new Vector2(column0.x, column0.y).magnitude, new Vector2(column1.x, column1.y).magnitude);
		return new SVGTransform2D(newPosition, newRotation, newScale);
	}
	
	void OnEnable()
	{
	}
	
	void OnDisable()
	{
	}
	
	/// <summary>
	/// Frees the private copy and leaves the shared mesh alone.
	/// </summary>
	void OnDestroy()
	{
		DestroyImmediate(localMesh);
	}
}
