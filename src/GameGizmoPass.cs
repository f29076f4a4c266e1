using UnityEngine;

/// <summary>
/// One queued debug drawing of GameGizmos, drawn as an outline through Gizmos; fill colours are
/// not drawn.
/// </summary>
public abstract class GameGizmoPass
{
    public Color color;
    public Matrix4x4 matrix;

    public abstract void Render(Camera camera);

    protected void DrawPolyline(Vector3[] points, bool closed)
    {
        Gizmos.color = color;
        Gizmos.matrix = matrix;
        for (int i = 1; i < points.Length; i++)
        {
            Gizmos.DrawLine(points[i - 1], points[i]);
        }
        if (closed && points.Length > 2)
        {
            Gizmos.DrawLine(points[points.Length - 1], points[0]);
        }
    }
}
