using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class CircleMask : MonoBehaviour
{
	private const float PI2 = Mathf.PI * 2F;

	public int segments = 64;
	public float radius = 1;
	public Rect rectangle;
	public Vector2 center;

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
		
		if(meshRenderer.sharedMaterial == null)
		{
			meshRenderer.sharedMaterial = new Material(Shader.Find("Melderel/Color"));
			meshRenderer.sharedMaterial.SetColor("_Color", Color.black);
		}
	}
	
	public void UpdateMesh()
	{
		// At least 4 segments, plus one extra vertex pair that repeats angle 0 to close the ring.
		int vSegments = Mathf.Clamp(segments, 4, int.MaxValue) + 1; //+1 because we need to fill the gap between the currentAngle and 0
		// Dividing by segments - 1 makes the last step reach t = 1 while one more step overshoots
		// past a full turn; with the clamp at 4 and segments below 2 this divisor is 0 or
		// negative.
		int hSegments = segments - 1; //-1 because we need +1 to close the gap between the currentAngle and 0 and that end up in a bigger number than the actual segment count.
		
		if(mesh == null)
		{
			mesh = new Mesh();
		}
		mesh.Clear();
		
		// The last two vertices are allocated but never written, so they stay at the origin.
		int vertCount = (vSegments * 2) + 2;
		// Sized for vSegments quads though only vSegments - 1 are filled; the unused trailing
		// indices stay 0 and form degenerate triangles.
		int polyCount = (vSegments * 3) * 2; //Multiplied by two because we have an inner polygon and then the outer polygon
		
		Vector3[] vertices = new Vector3[vertCount];
		int[] polys = new int[polyCount];
		
		float hWidth = rectangle.width * 0.5f;
		float hHeight = rectangle.height * 0.5f;
		
		// 0.55 of the diagonal is just over half, so outer points reach past the rectangle corners
		// before clamping; e.g. 16x9 gives about 10.1.
		float r = Mathf.Sqrt((rectangle.width * rectangle.width) + (rectangle.height * rectangle.height)) * 0.55f;
		
		int pVerts = 0;
		int pPolys = 0;
		// Each step adds an inner vertex on the circle and an outer one on the rectangle edge, and
		// from the second step on two triangles join them to the previous pair.
		for (int virtualSegment = 0; virtualSegment < vSegments; virtualSegment++)
		{
			float t = (float)virtualSegment / (float)hSegments;
			float a = Mathf.Cos(t * PI2);
			float b = Mathf.Sin(t * PI2);
			float cX = a * radius + center.x;
			float cY = b * radius + center.y;

			//Mathf.Clamp(a * r, -hWidth, hWidth) => a * r == can be a relatively high int to get the max bound of the camera, but we don't need a high value for everything, we only need it to hide the segment gaps so we clamp it
			float x = Mathf.Clamp(a * r, -hWidth, hWidth);
			float y = Mathf.Clamp(b * r, -hHeight, hHeight);
			
			vertices[pVerts].x = cX;
			vertices[pVerts].y = cY;
			
			vertices[pVerts + 1].x = x;
			vertices[pVerts + 1].y = y;
			
			if(virtualSegment != 0)
			{
				polys[pPolys] = pVerts - 2;
				polys[pPolys + 1] = pVerts;
				polys[pPolys + 2] = pVerts - 1;
				
				polys[pPolys + 3] = pVerts;
				polys[pPolys + 4] = pVerts + 1;
				polys[pPolys + 5] = pVerts - 1;
				
				pPolys += 6;
			}
			pVerts += 2;
		}
		
		
		mesh.vertices = vertices;
		mesh.triangles = polys;
		mesh.RecalculateBounds();
		
		meshFilter.sharedMesh = mesh;
	}
}
