/*
 * Queues an axis-aligned rectangle outline in the XY plane of the stored matrix, centred on center
 * with the given width and height.
 */
using UnityEngine;

public class GameGizmoRectanglePass : GameGizmoPass
{
    public Vector3 center;
    public Vector2 size;

    public GameGizmoRectanglePass(Vector3 center, Vector2 size, Color borderColor, Color fillColor, Matrix4x4 matrix)
    {
        this.center = center;
        this.size = size;
        this.color = borderColor;
        this.matrix = matrix;
    }

    public override void Render(Camera camera)
    {
        Vector3 half = new Vector3(size.x * 0.5f, size.y * 0.5f, 0);
        // Corners run counterclockwise from bottom-left and the polyline is closed; size (4, 2) at
        // the origin gives (-2,-1), (2,-1), (2,1), (-2,1).
        DrawPolyline(new Vector3[] {
            center + new Vector3(-half.x, -half.y, 0), center + new Vector3(half.x, -half.y, 0),
            center + new Vector3(half.x, half.y, 0), center + new Vector3(-half.x, half.y, 0) }, true);
    }
}
