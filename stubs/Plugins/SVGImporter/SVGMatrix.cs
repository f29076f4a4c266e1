// Stand-in for SVG Importer's SVGMatrix: a 2D affine matrix [a c e; b d f] (a class, as the callers compare it with null).
using UnityEngine;

namespace SVGImporter.Rendering
{
    public class SVGMatrix
    {
        public float a, b, c, d, e, f;

        public SVGMatrix()
        {
            Reset();
        }

        public SVGMatrix(float a, float b, float c, float d, float e, float f)
        {
            this.a = a; this.b = b; this.c = c; this.d = d; this.e = e; this.f = f;
        }

        public void Reset()
        {
            a = 1f; b = 0f; c = 0f; d = 1f; e = 0f; f = 0f;
        }

        public SVGMatrix Multiply(SVGMatrix m)
        {
            return new SVGMatrix(
                a * m.a + c * m.b,
                b * m.a + d * m.b,
                a * m.c + c * m.d,
                b * m.c + d * m.d,
                a * m.e + c * m.f + e,
                b * m.e + d * m.f + f);
        }

        public SVGMatrix Rotate(float angleDeg)
        {
            float rad = angleDeg * Mathf.Deg2Rad;
            float cos = Mathf.Cos(rad);
            float sin = Mathf.Sin(rad);
            return Multiply(new SVGMatrix(cos, sin, -sin, cos, 0f, 0f));
        }

        public Vector2 Transform(Vector2 point)
        {
            return new Vector2(a * point.x + c * point.y + e, b * point.x + d * point.y + f);
        }

        public Vector3 Transform(Vector3 point)
        {
            return new Vector3(a * point.x + c * point.y + e, b * point.x + d * point.y + f, point.z);
        }
    }
}
