/*
 * Shapes the attached PolygonCollider2D into a ring from an inner and an outer circle path. Each
 * circle uses its own count of evenly spaced vertices. Radii and segment counts take effect only
 * when UpdateCollider is called.
 */
using UnityEngine;


[RequireComponent(typeof(PolygonCollider2D))]
public class RingCollider : MonoBehaviour 
{
	private const float PI2 = Mathf.PI * 2;

	public int innerSegments = 32;
	public float innerRadius = 0.25f;

	public int outerSegments = 32;
	public float outerRadius = 1f;

	public void UpdateCollider()
	{
		PolygonCollider2D polygon = GetComponent<PolygonCollider2D>();
		
		// With two paths, the inner circle forms a hole inside the outer one.
		polygon.pathCount = 2;
		polygon.SetPath(0, GetCirclePath(innerRadius, innerSegments));
		polygon.SetPath(1, GetCirclePath(outerRadius, outerSegments));
	}

	public static Vector2[] GetCirclePath(float radius, int segments)
	{
		Vector2[] vertices = new Vector2[segments];

		float angle;
		float segmentsf = (float)segments;
		
		for(int v = 0; v < segments; v++)
		{
			// Example: 4 segments put vertices at 0, π/2, π and 3π/2, a square inscribed in the
			// circle.
			angle = ((float)v / segmentsf) * PI2;
			vertices[v].x = Mathf.Cos(angle) * radius;
			vertices[v].y = Mathf.Sin(angle) * radius;
		}

		return vertices;
	}
}
