// Stand-in for SVG Importer's SVGMath helpers: positive modulo and closest point on a segment.
using UnityEngine;

namespace SVGImporter.Utils
{
    public static class SVGMath
    {
        public static int PositiveModulo(int a, int b)
        {
            int r = a % b;
            return r < 0 ? r + b : r;
        }

        // Distance from point to the segment lineStart-lineEnd; pointOnLine is the nearest point on it.
        public static float ClosestPointToLine(Vector2 lineStart, Vector2 lineEnd, Vector2 point, out Vector2 pointOnLine)
        {
            Vector2 line = lineEnd - lineStart;
            float lengthSq = line.sqrMagnitude;
            float t = lengthSq > 0f ? Mathf.Clamp01(Vector2.Dot(point - lineStart, line) / lengthSq) : 0f;
            pointOnLine = lineStart + line * t;
            return Vector2.Distance(point, pointOnLine);
        }
    }
}
