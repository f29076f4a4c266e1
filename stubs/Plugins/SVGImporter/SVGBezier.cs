// Stand-in for SVG Importer's SVGBezier helpers: Catmull-Rom path through points, quadratic bezier sampling, Ramer-Douglas-Peucker.
using System.Collections.Generic;
using UnityEngine;

namespace SVGImporter.Rendering
{
    public static class SVGBezier
    {
        // Adds one mirrored control point at each end so the curve passes through every given point.
        public static Vector2[] PathControlPointGenerator(Vector2[] path)
        {
            int n = path.Length;
            Vector2[] result = new Vector2[n + 2];
            for (int i = 0; i < n; i++)
                result[i + 1] = path[i];
            if (n >= 2)
            {
                result[0] = path[0] + (path[0] - path[1]);
                result[n + 1] = path[n - 1] + (path[n - 1] - path[n - 2]);
            }
            else if (n == 1)
            {
                result[0] = path[0];
                result[2] = path[0];
            }
            return result;
        }

        // Catmull-Rom position at t in [0, 1] over control points made by PathControlPointGenerator.
        public static Vector2 Interpolate(Vector2[] points, float t)
        {
            int sections = points.Length - 3;
            if (sections < 1)
                return points.Length > 1 ? points[1] : points[0];
            t = Mathf.Clamp01(t);
            int current = Mathf.Min(Mathf.FloorToInt(t * sections), sections - 1);
            float u = t * sections - current;
            Vector2 p0 = points[current];
            Vector2 p1 = points[current + 1];
            Vector2 p2 = points[current + 2];
            Vector2 p3 = points[current + 3];
            float u2 = u * u;
            float u3 = u2 * u;
            return 0.5f * ((2f * p1)
                + (-p0 + p2) * u
                + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2
                + (-p0 + 3f * p1 - 3f * p2 + p3) * u3);
        }

        // `segments` points from start (t = 0) to end (t = 1) on the quadratic curve start-handle-end.
        public static Vector2[] QuadraticBezierCurve(int segments, Vector2 start, Vector2 handle, Vector2 end)
        {
            if (segments < 2)
                return new Vector2[] { start };
            Vector2[] result = new Vector2[segments];
            for (int i = 0; i < segments; i++)
            {
                float t = (float)i / (segments - 1);
                float it = 1f - t;
                result[i] = it * it * start + 2f * it * t * handle + t * t * end;
            }
            return result;
        }

        // Indices (ascending, first and last included) of the points kept by Ramer-Douglas-Peucker simplification.
        public static List<int> RamerDouglasPeuckerIndex(Vector2[] points, float precision)
        {
            List<int> result = new List<int>();
            if (points == null || points.Length == 0)
                return result;
            int last = points.Length - 1;
            result.Add(0);
            if (last > 0)
            {
                Simplify(points, 0, last, precision, result);
                result.Add(last);
            }
            result.Sort();
            return result;
        }

        static void Simplify(Vector2[] points, int first, int last, float precision, List<int> keep)
        {
            float maxDistance = 0f;
            int index = -1;
            for (int i = first + 1; i < last; i++)
            {
                Vector2 onLine;
                float distance = SVGImporter.Utils.SVGMath.ClosestPointToLine(points[first], points[last], points[i], out onLine);
                if (distance > maxDistance)
                {
                    maxDistance = distance;
                    index = i;
                }
            }
            if (index >= 0 && maxDistance > precision)
            {
                Simplify(points, first, index, precision, keep);
                keep.Add(index);
                Simplify(points, index, last, precision, keep);
            }
        }
    }
}
