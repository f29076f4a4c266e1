/*
 * Queues a gizmo polyline through the given points in order, left open and drawn in color under
 * matrix; one point draws nothing.
 */
using UnityEngine;

public class GameGizmoLinePass : GameGizmoPass
{
    public Vector3[] positions;

    public GameGizmoLinePass(Vector3[] positions, Color color, Matrix4x4 matrix)
    {
        this.positions = positions;
        this.color = color;
        this.matrix = matrix;
    }

    public override void Render(Camera camera)
    {
        DrawPolyline(positions, false);
    }
}
