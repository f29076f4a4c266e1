/*
 * Offers static calls for drawing lines, circles, pies and rectangles, each in two modes. The
 * plain calls first run Init, which can attach this component to the current camera, then add a
 * pass object to the shared static renderQueue; when that queue is null the shape is dropped. The
 * Now variants skip Init and the queue, and call Render(null) on a newly built pass at once. All
 * overloads funnel into one Internal method per shape, which swaps a default matrix for identity
 * before building the pass; only lines also swap a default color for white.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class GameGizmos : MonoBehaviour
{
    public Material gizmoMaterial = null;

    /// <summary>
    /// Shared by every instance and every static call; the code here only appends to it, and a null
    /// value makes each queued draw return early.
    /// </summary>
    protected static List<GameGizmoPass> renderQueue;

    /// <summary>
    /// Draws a colored line
    /// </summary>
    /// <param name="positions">Points to connect</param>
    /// <param name="color">Color</param>
    /// <param name="matrix">Local-World space transform</param>
    public static void DrawLine(List<Vector2> positions, Color color = default(Color), Matrix4x4 matrix = default(Matrix4x4))
    {
        // The list is copied to an array with ToArray so that the list and array overloads share
        // the array-based internal path.
        DrawLineInternal(positions.ToArray(), color, matrix);
    }

    public static void DrawLine(List<Vector3> positions, Color color = default(Color), Matrix4x4 matrix = default(Matrix4x4))
    {
        DrawLineInternal(positions.ToArray(), color, matrix);
    }

    public static void DrawLine(Vector2[] positions, Color color = default(Color), Matrix4x4 matrix = default(Matrix4x4))
    {
        DrawLineInternal(positions, color, matrix);
    }

    public static void DrawLine(Vector3[] positions, Color color = default(Color), Matrix4x4 matrix = default(Matrix4x4))
    {
        DrawLineInternal(positions, color, matrix);
    }

    /// <summary>
    /// Same as DrawLine, but drawn at once through the immediate path instead of being queued.
    /// </summary>
    public static void DrawLineNow(List<Vector2> positions, Color color = default(Color), Matrix4x4 matrix = default(Matrix4x4))
    {
        DrawLineInternal(positions.ToArray(), color, matrix, true);
    }

    public static void DrawLineNow(List<Vector3> positions, Color color = default(Color), Matrix4x4 matrix = default(Matrix4x4))
    {
        DrawLineInternal(positions.ToArray(), color, matrix, true);
    }

    public static void DrawLineNow(Vector2[] positions, Color color = default(Color), Matrix4x4 matrix = default(Matrix4x4))
    {
        DrawLineInternal(positions, color, matrix, true);
    }

    public static void DrawLineNow(Vector3[] positions, Color color = default(Color), Matrix4x4 matrix = default(Matrix4x4))
    {
        DrawLineInternal(positions, color, matrix, true);
    }

    /// <summary>
    /// Converts the 2D points to 3D before building the line pass; otherwise it behaves like the
    /// Vector3 overload below.
    /// </summary>
    protected static void DrawLineInternal(Vector2[] positions, Color color = default(Color), Matrix4x4 matrix = default(Matrix4x4), bool immediately = false)
    {
        // Queued draws need Init and an existing queue; immediate draws skip both, so they still
        // work while renderQueue is null.
        if (immediately == false)
        {
            Init();
            if (renderQueue == null) return;
        }

        // default(Matrix4x4) is the all-zero matrix, which would collapse every point, so it
        // stands for no matrix given and becomes identity.
        if (matrix == default(Matrix4x4))
        {
            matrix = Matrix4x4.identity;
        }

        // default(Color) is transparent black (0,0,0,0); it is read as no color given and becomes
        // white, so a line cannot be requested in fully transparent black.
        if (color == default(Color))
        {
            color = Color.white;
        }

        // A new Vector3 array starts zeroed, so each converted point keeps z = 0; e.g. (2, 3)
        // becomes (2, 3, 0).
        Vector3[] v_positions = new Vector3[positions.Length];

        // Fill the v_positions array for the line
        for (int i = 0; i < positions.Length; i++)
        {
            v_positions[i].x = positions[i].x;
            v_positions[i].y = positions[i].y;
        }

        if (!immediately)
        {
            renderQueue.Add(new GameGizmoLinePass(v_positions, color, matrix));
        }
        else
        {
            // The pass is built and rendered on the spot with a null argument, and is not kept
            // afterwards.
            new GameGizmoLinePass(v_positions, color, matrix).Render(null);
        }
    }

    /// <summary>
    /// Same checks and defaults as the Vector2 version, but the points go to the pass unchanged.
    /// </summary>
    protected static void DrawLineInternal(Vector3[] positions, Color color = default(Color), Matrix4x4 matrix = default(Matrix4x4), bool immediately = false)
    {
        if (immediately == false)
        {
            Init();
            if (renderQueue == null) return;
        }

        if (matrix == default(Matrix4x4))
        {
            matrix = Matrix4x4.identity;
        }

        if (color == default(Color))
        {
            color = Color.white;
        }

        if (!immediately)
        {
            renderQueue.Add(new GameGizmoLinePass(positions, color, matrix));
        }
        else
        {
            new GameGizmoLinePass(positions, color, matrix).Render(null);
        }
    }

    /// <summary>
    /// Draws a line between 2 points
    /// </summary>
    /// <param name="start">Starting point</param>
    /// <param name="end">Ending point</param>
    /// <param name="color">Color</param>
    /// <param name="matrix">Local-World matrix</param>
    public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), Matrix4x4 matrix = default(Matrix4x4))
    {
        // Wraps the two endpoints in an array so the segment takes the array path and gets its
        // defaults.
        DrawLine(new Vector3[] { start, end }, color, matrix);
    }

    /// <summary>
    /// Immediate counterpart of the two-point DrawLine.
    /// </summary>
    public static void DrawLineNow(Vector3 start, Vector3 end, Color color = default(Color), Matrix4x4 matrix = default(Matrix4x4))
    {
        DrawLineNow(new Vector3[] { start, end }, color, matrix);
    }

    /// <summary>
    /// Draws a circle
    /// </summary>
    /// <param name="center">Circle's center</param>
    /// <param name="radius">Circle's radius</param>
    /// <param name="borderColor">Outline color</param>
    /// <param name="fillColor">Fill color</param>
    /// <param name="matrix">Local-world space transformation</param>
    public static void DrawCircle(Vector2 center, float radius, Color borderColor = default(Color), Color fillColor = default(Color), Matrix4x4 matrix = default(Matrix4x4))
    {
        DrawCircleInternal(center, radius, borderColor, fillColor, matrix);
    }

    /// <summary>
    /// Draws the full circle at once instead of queueing it.
    /// </summary>
    public static void DrawCircleNow(Vector2 center, float radius, Color borderColor = default(Color), Color fillColor = default(Color), Matrix4x4 matrix = default(Matrix4x4))
    {
        DrawCircleInternal(center, radius, borderColor, fillColor, matrix, true);
    }

    /// <summary>
    /// Unlike lines, border and fill colors are passed through as given, so defaults stay
    /// transparent black here; only the matrix is defaulted.
    /// </summary>
    protected static void DrawCircleInternal(Vector2 center, float radius, Color borderColor = default(Color), Color fillColor = default(Color), Matrix4x4 matrix = default(Matrix4x4), bool immediately = false)
    {
        if (immediately == false)
        {
            Init();
            if (renderQueue == null) return;
        }

        if (matrix == default(Matrix4x4))
        {
            matrix = Matrix4x4.identity;
        }

        if (!immediately)
        {
            // A full circle is a pie from 0 to 360 degrees, with the 2D center lifted to z = 0.
            renderQueue.Add(new GameGizmoCirclePass(new Vector3(center.x, center.y, 0), radius, 0, 360, borderColor, fillColor, matrix));
        }
        else
        {
            new GameGizmoCirclePass(new Vector3(center.x, center.y, 0), radius, 0, 360, borderColor, fillColor, matrix).Render(null);
        }
    }

    /// <summary>
    /// Draws circle pie
    /// </summary>
    /// <param name="center">Circle's center</param>
    /// <param name="radius">Circle's radius</param>
    /// <param name="minAngle">Minimal internal angle</param>
    /// <param name="maxAngle">Maximal internal angle</param>
    /// <param name="borderColor">Outline color</param>
    /// <param name="fillColor">Fill color</param>
    /// <param name="matrix">Local-world space transformation</param>
    public static void DrawPie(Vector2 center, float radius, float minAngle, float maxAngle, Color borderColor = default(Color), Color fillColor = default(Color), Matrix4x4 matrix = default(Matrix4x4))
    {
        DrawPieInternal(center, radius, minAngle, maxAngle, borderColor, fillColor, matrix);
    }

    public static void DrawPieNow(Vector2 center, float radius, float minAngle, float maxAngle, Color borderColor = default(Color), Color fillColor = default(Color), Matrix4x4 matrix = default(Matrix4x4))
    {
        DrawPieInternal(center, radius, minAngle, maxAngle, borderColor, fillColor, matrix, true);
    }

    /// <summary>
    /// Shares the circle pass with DrawCircleInternal, passing minAngle and maxAngle straight
    /// through instead of 0 and 360; no color defaults are applied.
    /// </summary>
    protected static void DrawPieInternal(Vector2 center, float radius, float minAngle, float maxAngle, Color borderColor = default(Color), Color fillColor = default(Color), Matrix4x4 matrix = default(Matrix4x4), bool immediately = false)
    {
        if (immediately == false)
        {
            Init();
            if (renderQueue == null) return;
        }

        if (matrix == default(Matrix4x4))
        {
            matrix = Matrix4x4.identity;
        }
        if (!immediately)
        {
            renderQueue.Add(new GameGizmoCirclePass(new Vector3(center.x, center.y, 0), radius, minAngle, maxAngle, borderColor, fillColor, matrix));
        }
        else
        {
            new GameGizmoCirclePass(new Vector3(center.x, center.y, 0), radius, minAngle, maxAngle, borderColor, fillColor, matrix).Render(null);
        }
    }

    /// <summary>
    /// Draws a rectangle
    /// </summary>
    /// <param name="center">Rectangle center</param>
    /// <param name="size">Rectangle size</param>
    /// <param name="borderColor">Outline color</param>
    /// <param name="fillColor">Fill color</param>
    /// <param name="matrix">Local-world matrix</param>
    public static void DrawRectangle(Vector2 center, Vector2 size, Color borderColor = default(Color), Color fillColor = default(Color), Matrix4x4 matrix = default(Matrix4x4))
    {
        DrawRectangleInternal(center, size, borderColor, fillColor, matrix);
    }

    public static void DrawRectangleNow(Vector2 center, Vector2 size, Color borderColor = default(Color), Color fillColor = default(Color), Matrix4x4 matrix = default(Matrix4x4))
    {
        DrawRectangleInternal(center, size, borderColor, fillColor, matrix, true);
    }

    /// <summary>
    /// Builds a rectangle pass from the center lifted to z = 0 and the size; as with circles, the
    /// colors are not defaulted.
    /// </summary>
    protected static void DrawRectangleInternal(Vector2 center, Vector2 size, Color borderColor = default(Color), Color fillColor = default(Color), Matrix4x4 matrix = default(Matrix4x4), bool immediately = false)
    {
        if (immediately == false)
        {
            Init();
            if (renderQueue == null) return;
        }

        if (matrix == default(Matrix4x4))
        {
            matrix = Matrix4x4.identity;
        }

        if (!immediately)
        {
            renderQueue.Add(new GameGizmoRectanglePass(new Vector3(center.x, center.y, 0), size, borderColor, fillColor, matrix));
        }
        else
        {
            new GameGizmoRectanglePass(new Vector3(center.x, center.y, 0), size, borderColor, fillColor, matrix).Render(null);
        }
    }

    // Only available on editor
    protected static void Init()
    {
        // Proceeds only when Camera.current is set and named "SceneCamera"; any other camera, or
        // none, makes it return without adding anything.
        if (Camera.current == null) return;
        if (Camera.current.name != "SceneCamera") return;
        Init(Camera.current);
    }

    /// <summary>
    /// Makes sure the given camera carries a GameGizmos component, adding one only when
    /// GetComponent finds none, so repeated calls do not stack duplicates; a null camera is
    /// ignored.
    /// </summary>
    public static void Init(Camera camera)
    {
        if (camera == null) return;

        GameGizmos gizmos = camera.GetComponent<GameGizmos>();
        if (gizmos == null)
        {
            gizmos = camera.gameObject.AddComponent<GameGizmos>();
        }
    }
}
