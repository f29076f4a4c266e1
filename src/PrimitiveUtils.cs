/*
 * Static helpers that build quad meshes and that scale and then offset UV and vertex arrays in
 * place. The simple Quad makes one four-vertex quad, and the segmented Quad makes a grid. The
 * shorter overloads fill in a size of 1, a zero anchor offset or white.
 */
using UnityEngine;

public class PrimitiveUtils {
	
	public static Mesh Quad()
	{
		return Quad(new Vector2(1, 1));
	}
	
	public static Mesh Quad(float size)
	{
		return Quad(new Vector2(size, size));
	}
	
	/// <summary>
	/// Vertices sit at plus and minus size, so the quad is twice size across, e.g. size (1,1) spans
	/// -1 to 1; the segmented overload spans exactly size instead.
	/// </summary>
	public static Mesh Quad(Vector2 size)
	{
		Mesh mesh = new Mesh();
		
		var vertices = new Vector3[4];
		var triangles = new int[6];
		var uvs = new Vector2[4];
		var colors32 = new Color32[4];
		
		vertices[0] = new Vector3(-size.x, size.y, 0);
		vertices[1] = new Vector3(size.x, size.y, 0);
		vertices[2] = new Vector3(-size.x, -size.y, 0);
		vertices[3] = new Vector3(size.x, -size.y, 0);
		
		
		// Triangles 0-1-2 and 1-3-2 share the 1-2 diagonal.
		triangles[0] = 0;
		triangles[1] = 1;
		triangles[2] = 2;
		triangles[3] = 1;
		triangles[4] = 3;
		triangles[5] = 2;

		uvs[0] = new Vector2(0, 1);
		uvs[1] = new Vector2(1, 1);
		uvs[2] = new Vector2(0, 0);
		uvs[3] = new Vector2(1, 0);

		// Color converts implicitly to Color32.
		colors32[0] = Color.black;
		colors32[1] = Color.black;
		colors32[2] = Color.black;
		colors32[3] = Color.black;
		
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.uv = uvs;
		mesh.colors32 = colors32;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		
		return mesh;
	}
	
	public static Mesh Quad(Vector2 size, int hSegments, int vSegments)
	{
		return Quad(size, hSegments, vSegments, Vector3.zero);
	}
	
	public static Mesh Quad(Vector2 size, int hSegments, int vSegments, Vector3 anchorOffset, Color32 color)
	{
		Mesh mesh = new Mesh();
		
		// Segment counts below 1 are raised to 1, which avoids dividing by zero in the UV and
		// scale factors.
		if (hSegments < 1) hSegments = 1;
		if (vSegments < 1) vSegments = 1;
		
		var xSegments = hSegments;
		var ySegments = vSegments;
		
		var hCount2 = hSegments + 1;
		var vCount2 = vSegments + 1;
		
		var numTriangles = xSegments * ySegments * 6;
		// Example: 2 by 1 segments give 3 * 2 = 6 vertices and 2 * 1 * 6 = 12 triangle indices.
		var numVertices = hCount2 * vCount2;
		
		var vertices = new Vector3[numVertices];
		var uvs = new Vector2[numVertices];
		var colors32 = new Color32[numVertices];
		var triangles = new int[numTriangles];
		
		var index = 0;
		var uvFactorX = 1.0f / xSegments;
		var uvFactorY = 1.0f / ySegments;
		
		var scaleX = size.x / xSegments;
		var scaleY = size.y / ySegments;

		for (float y = 0.0f; y < vCount2; y++)
		{
			for (float x = 0.0f; x < hCount2; x++)
			{
				// Vertices are laid out row by row from the bottom, e.g. size.x 4 with 2 segments
				// gives x -2, 0 and 2, then anchorOffset is added.
				vertices[index] = new Vector3(x * scaleX - size.x / 2f + anchorOffset.x, y * scaleY - size.y / 2f + anchorOffset.y, anchorOffset.z);
				colors32[index] = color;
				uvs[index++] = new Vector2(x * uvFactorX, y * uvFactorY);
			}
		}
		
		index = 0;
		for (int y = 0; y < ySegments; y++)
		{
			for (int x = 0; x < xSegments; x++)
			{
				// A vertex index is row * hCount2 + column, and each cell is split into two
				// triangles along the same diagonal.
				triangles[index + 0] = y * hCount2 + x;
				triangles[index + 1] = (y + 1) * hCount2 + x;
				triangles[index + 2] = y * hCount2 + x + 1;

				triangles[index + 3] = (y + 1) * hCount2 + x;
				triangles[index + 4] = (y + 1) * hCount2 + x + 1;
				triangles[index + 5] = y * hCount2 + x + 1;
				index += 6;
			}
		}
		
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.colors32 = colors32;
		mesh.triangles = triangles;
		mesh.RecalculateBounds();
		
		return mesh;
	}
	
	public static Mesh Quad(Vector2 size, int hSegments, int vSegments, Vector3 anchorOffset)
	{
		return Quad(size, hSegments, vSegments, anchorOffset, Color.white);
	}
	
	/// <summary>
	/// Changes the given array in place and returns that same array. Scale is applied before
	/// offset, e.g. 0.5 with scale 2 and offset 1 gives 2.
	/// </summary>
	public static Vector2[] TranslateUV(Vector2[] uv, Vector2 offset, Vector2 scale)
	{
		for(int i = 0; i < uv.Length; i++)
		{
			uv[i].x *= scale.x;
			uv[i].y *= scale.y;
			
			uv[i].x += offset.x;
			uv[i].y += offset.y;
		}
		
		return uv;
	}
	
	/// <summary>
	/// Changes vertices in place the same way, scale first and then offset, on all three axes.
	/// </summary>
	public static Vector3[] TranslateVertices(Vector3[] vertices, Vector3 offset, Vector3 scale)
	{
		for(int i = 0; i < vertices.Length; i++)
		{
			vertices[i].x *= scale.x;
			vertices[i].y *= scale.y;
			vertices[i].z *= scale.z;
			
			vertices[i].x += offset.x;
			vertices[i].y += offset.y;
			vertices[i].z += offset.z;
		}
		
		return vertices;
	}
}
