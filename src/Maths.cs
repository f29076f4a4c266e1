/*
 * Static angle helpers and constants; the radian helpers serve the dial and radial layout code,
 * while AngleSigned returns degrees.
 */
using UnityEngine;

public class Maths
{
    public const float GRAVITY = 0.980665f;

    public const float PI025 = 0.25f * Mathf.PI;
    public const float PI05 = 0.5f * Mathf.PI;
    public const float PI = Mathf.PI;
    public const float PI2 = 2 * Mathf.PI;

    public const float DEGREE2RADIANS = Mathf.Deg2Rad;
    public const float RADIANS2DEGREE = 57.295776f;

    public const float INCH2CM = 2.54f;
    public const float CM2INCH = 0.3937f;

    /// <summary>
    /// Returns the short way round from source to dest, valid when the raw gap is under 2π; e.g.
    /// 0.1 to 6.2 has a gap of 6.1 &gt; π, giving -(2π - 6.1) ≈ -0.18.
    /// </summary>
    public static float AngleDifference(float sourceAngle, float destAngle )
    {
        float diff = destAngle - sourceAngle;
        float absDiff = Mathf.Abs(diff);
        if( absDiff > PI ) diff = ( PI2 - absDiff ) * -Mathf.Sign( diff );
        return diff;
    }

    public static float DeltaAngleRad(float current, float target)
    {
        // Repeat maps into [0, 2π), then values above π shift down, so any input lands in (-π, π].
        float delta = Mathf.Repeat((target - current), PI2);
        if (delta > PI)
            delta -= PI2;
        return delta;
    }

    public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n)
    {
        return Mathf.Atan2(Vector3.Dot(n, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
    }

    public static float DPI
    {
        get
        {
            return 1.0f / Mathf.Sqrt(Mathf.Min(Screen.width,Screen.height)) * 2000.0f;
        }
    }

    public static Vector3 FixIfNaN(Vector3 v)
    {
        if (float.IsNaN(v.x)) v.x = 0;
        if (float.IsNaN(v.y)) v.y = 0;
        if (float.IsNaN(v.z)) v.z = 0;
        return v;
    }

    public static float CutDigits(float value, int digits)
    {
        var mult = Mathf.Pow(10f, (float)digits);
        return Mathf.Round(value * mult) / mult;
    }

    public static int PositiveModulo(int a, int b)
    {
        // Adding |a·b|, a multiple of b, keeps the remainder but makes the dividend non-negative
        // for positive b; e.g. a=-1, b=4 gives 3 % 4 = 3.
        return (Mathf.Abs(a * b) + a) % b;
    }
}
