// Stand-in for SVG Importer's SVGTransform2D: a serializable 2D position, rotation (degrees) and scale with its Matrix4x4.
using System;
using UnityEngine;

namespace SVGImporter.Rendering
{
    [Serializable]
    public class SVGTransform2D
    {
        public Vector2 position;
        public float rotation;
        public Vector2 scale = Vector2.one;

        public SVGTransform2D()
        {
        }

        public SVGTransform2D(Vector2 position, float rotation, Vector2 scale)
        {
            TRS(position, rotation, scale);
        }

        public Matrix4x4 matrix
        {
            get { return Matrix4x4.TRS(position, Quaternion.Euler(0f, 0f, rotation), new Vector3(scale.x, scale.y, 1f)); }
        }

        public void SetTransform(SVGTransform2D other)
        {
            TRS(other.position, other.rotation, other.scale);
        }

        public void TRS(Vector2 position, float rotation, Vector2 scale)
        {
            this.position = position;
            this.rotation = rotation;
            this.scale = scale;
        }

        public static SVGTransform2D DecomposeMatrix(Matrix4x4 m)
        {
            Vector2 position = new Vector2(m.m03, m.m13);
            float sx = Mathf.Sqrt(m.m00 * m.m00 + m.m10 * m.m10);
            float sy = Mathf.Sqrt(m.m01 * m.m01 + m.m11 * m.m11);
            if (m.m00 * m.m11 - m.m01 * m.m10 < 0f)
                sy = -sy;
            float rotation = Mathf.Atan2(m.m10, m.m00) * Mathf.Rad2Deg;
            return new SVGTransform2D(position, rotation, new Vector2(sx, sy));
        }
    }
}
