/*
 * Queues an arc of a circle as a gizmo outline: Render samples 33 evenly spaced points from
 * minAngle to maxAngle, in degrees, around center in the XY plane and draws them as an open
 * polyline through the stored matrix.
 */
using UnityEngine;

public class GameGizmoCirclePass : GameGizmoPass
{
    public Vector3 center;
    public float radius;
    public float minAngle;
    public float maxAngle;

    public GameGizmoCirclePass(Vector3 center, float radius, float minAngle, float maxAngle, Color borderColor, Color fillColor, Matrix4x4 matrix)
    {
        this.center = center;
        this.radius = radius;
        this.minAngle = minAngle;
        this.maxAngle = maxAngle;
        this.color = borderColor;
        this.matrix = matrix;
    }

    public override void Render(Camera camera)
    {
        const int segments = 32;
        Vector3[] points = new Vector3[segments + 1];
        for (int i = 0; i <= segments; i++)
        {
            // With 0 and 90 degrees, point 16 lies at 45 degrees, at center plus radius times
            // (0.707, 0.707).
            float angle = Mathf.Lerp(minAngle, maxAngle, (float)i / segments) * Mathf.Deg2Rad;
            points[i] = center + new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * radius;
        }
        // Left open, since a 0 to 360 range already puts the last point on the first.
        DrawPolyline(points, false);
    }
}
