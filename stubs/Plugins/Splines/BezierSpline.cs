// Stand-in for a spline library's BaseSpline/BezierSpline: piecewise cubic bezier with arc-length iteration, tangent, normal, length and closest point.
// Data (serialized): points = [p0, h0out, h1in, p1, h1out, h2in, p2, ...] (3 * segments + 1 points), wrapMode.
using System;
using UnityEngine;

[Serializable]
public abstract class BaseSpline
{
    public enum SplineWrapMode { Once, Repeat, PingPong }

    public abstract float Length { get; }
    public abstract SplineWrapMode WrapMode { get; }
    public abstract int BuildNum { get; }
    public abstract int GetSegmentCount();

    // Position and tangent (not normalized) at a distance along the spline, in the spline's own space.
    internal abstract Vector3 PositionAt(float distance);
    internal abstract Vector3 TangentAt(float distance);

    public SplineIterator GetIterator()
    {
        return new SplineIterator(this);
    }

    public class SplineIterator
    {
        readonly BaseSpline _spline;
        Transform _transform;
        float _offset;
        float _direction = 1f;

        internal SplineIterator(BaseSpline spline)
        {
            _spline = spline;
        }

        public void SetTransform(Transform transform)
        {
            _transform = transform;
        }

        public float GetOffset()
        {
            return _offset;
        }

        public void SetOffset(float offset)
        {
            _offset = Wrap(offset);
        }

        public float GetOffsetPercent()
        {
            float length = _spline.Length;
            return length > 0f ? _offset / length : 0f;
        }

        public void SetOffsetPercent(float percent)
        {
            SetOffset(percent * _spline.Length);
        }

        // Moves along the spline by distance (negative goes back), following the spline's wrap mode.
        public void Iterate(float distance)
        {
            float length = _spline.Length;
            if (_spline.WrapMode == SplineWrapMode.PingPong && length > 0f)
            {
                float offset = _offset + distance * _direction;
                while (offset > length || offset < 0f)
                {
                    if (offset > length)
                        offset = 2f * length - offset;
                    else
                        offset = -offset;
                    _direction = -_direction;
                }
                _offset = offset;
            }
            else
            {
                _offset = Wrap(_offset + distance);
            }
        }

        float Wrap(float offset)
        {
            float length = _spline.Length;
            if (length <= 0f)
                return 0f;
            switch (_spline.WrapMode)
            {
                case SplineWrapMode.Repeat:
                    return Mathf.Repeat(offset, length);
                default:
                    return Mathf.Clamp(offset, 0f, length);
            }
        }

        public Vector3 GetPosition()
        {
            Vector3 p = _spline.PositionAt(_offset);
            return _transform != null ? _transform.TransformPoint(p) : p;
        }

        public Vector3 GetTangent()
        {
            Vector3 t = _spline.TangentAt(_offset);
            if (_transform != null)
                t = _transform.TransformDirection(t);
            return t.normalized;
        }

        // The tangent turned a quarter turn counter-clockwise in the XY plane.
        public Vector3 GetNormal()
        {
            Vector3 t = GetTangent();
            return new Vector3(-t.y, t.x, 0f);
        }
    }
}

[Serializable]
public class BezierSpline : BaseSpline
{
    const int SamplesPerSegment = 32;

    [SerializeField]
    Vector3[] points = new Vector3[0];

    [SerializeField]
    SplineWrapMode wrapMode = SplineWrapMode.Once;

    [NonSerialized] Vector3[] _builtPoints;
    [NonSerialized] float[] _cumulative;
    [NonSerialized] float _length;
    [NonSerialized] int _buildNum;

    public override SplineWrapMode WrapMode { get { return wrapMode; } }

    public override int BuildNum { get { Build(); return _buildNum; } }

    public override float Length { get { Build(); return _length; } }

    public override int GetSegmentCount()
    {
        return points == null || points.Length < 4 ? 0 : (points.Length - 1) / 3;
    }

    // Rebuilds the arc-length table when the points were given anew (only loading and cloning set them) since the last build.
    void Build()
    {
        if (_builtPoints != null && ReferenceEquals(_builtPoints, points))
            return;
        _builtPoints = points ?? new Vector3[0];
        int segments = GetSegmentCount();
        _cumulative = new float[segments * SamplesPerSegment + 1];
        float total = 0f;
        Vector3 previous = segments > 0 ? _builtPoints[0] : Vector3.zero;
        for (int s = 0; s < segments; s++)
        {
            for (int i = 1; i <= SamplesPerSegment; i++)
            {
                Vector3 p = Evaluate(s, (float)i / SamplesPerSegment);
                total += Vector3.Distance(previous, p);
                _cumulative[s * SamplesPerSegment + i] = total;
                previous = p;
            }
        }
        _length = total;
        _buildNum++;
    }

    Vector3 Evaluate(int segment, float t)
    {
        Vector3 p0 = _builtPoints[segment * 3], p1 = _builtPoints[segment * 3 + 1], p2 = _builtPoints[segment * 3 + 2], p3 = _builtPoints[segment * 3 + 3];
        float u = 1f - t;
        return u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3;
    }

    Vector3 Derivative(int segment, float t)
    {
        Vector3 p0 = _builtPoints[segment * 3], p1 = _builtPoints[segment * 3 + 1], p2 = _builtPoints[segment * 3 + 2], p3 = _builtPoints[segment * 3 + 3];
        float u = 1f - t;
        Vector3 d = 3f * u * u * (p1 - p0) + 6f * u * t * (p2 - p1) + 3f * t * t * (p3 - p2);
        if (d.sqrMagnitude < 1e-12f)
            d = p3 - p0;
        return d;
    }

    // Segment and bezier parameter at a distance along the spline.
    void Locate(float distance, out int segment, out float t)
    {
        int samples = _cumulative.Length - 1;
        distance = Mathf.Clamp(distance, 0f, _length);
        int lo = 0, hi = samples;
        while (hi - lo > 1)
        {
            int mid = (lo + hi) / 2;
            if (_cumulative[mid] <= distance) lo = mid; else hi = mid;
        }
        float span = _cumulative[hi] - _cumulative[lo];
        float fraction = span > 0f ? (distance - _cumulative[lo]) / span : 0f;
        float sample = lo + fraction;
        segment = Mathf.Min((int)(sample / SamplesPerSegment), GetSegmentCount() - 1);
        t = (sample - segment * SamplesPerSegment) / SamplesPerSegment;
    }

    internal override Vector3 PositionAt(float distance)
    {
        Build();
        if (GetSegmentCount() == 0)
            return _builtPoints.Length > 0 ? _builtPoints[0] : Vector3.zero;
        int segment; float t;
        Locate(distance, out segment, out t);
        return Evaluate(segment, t);
    }

    internal override Vector3 TangentAt(float distance)
    {
        Build();
        if (GetSegmentCount() == 0)
            return Vector3.zero;
        int segment; float t;
        Locate(distance, out segment, out t);
        return Derivative(segment, t);
    }

    // Returns the distance from point to the nearest point on the spline, given in closest.
    public float GetClosestPoint(Vector3 point, out Vector3 closest)
    {
        float distanceAlong;
        return Closest(point, out closest, out distanceAlong);
    }

    // Returns the distance from point to the spline; progress is the nearest point's offset as a fraction of the length (0 to 1).
    public float GetClosestProgress(Vector3 point, out float progress)
    {
        Vector3 closest;
        float distanceAlong;
        float result = Closest(point, out closest, out distanceAlong);
        progress = _length > 0f ? distanceAlong / _length : 0f;
        return result;
    }

    float Closest(Vector3 point, out Vector3 closest, out float distanceAlong)
    {
        Build();
        int segments = GetSegmentCount();
        if (segments == 0)
        {
            closest = _builtPoints.Length > 0 ? _builtPoints[0] : Vector3.zero;
            distanceAlong = 0f;
            return Vector3.Distance(point, closest);
        }
        float best = float.MaxValue;
        closest = _builtPoints[0];
        distanceAlong = 0f;
        Vector3 previous = _builtPoints[0];
        for (int s = 0; s < segments; s++)
        {
            for (int i = 1; i <= SamplesPerSegment; i++)
            {
                Vector3 p = Evaluate(s, (float)i / SamplesPerSegment);
                Vector3 line = p - previous;
                float lengthSq = line.sqrMagnitude;
                float f = lengthSq > 0f ? Mathf.Clamp01(Vector3.Dot(point - previous, line) / lengthSq) : 0f;
                Vector3 candidate = previous + line * f;
                float d = Vector3.Distance(point, candidate);
                if (d < best)
                {
                    int index = s * SamplesPerSegment + i;
                    best = d;
                    closest = candidate;
                    distanceAlong = _cumulative[index - 1] + (_cumulative[index] - _cumulative[index - 1]) * f;
                }
                previous = p;
            }
        }
        return best;
    }

    // divisions points per segment plus the last point.
    public Vector3[] GenerateDrawPoints(int divisions)
    {
        Build();
        int segments = GetSegmentCount();
        if (segments == 0)
            return null;
        Vector3[] result = new Vector3[segments * divisions + 1];
        for (int s = 0; s < segments; s++)
        {
            for (int i = 0; i < divisions; i++)
                result[s * divisions + i] = Evaluate(s, (float)i / divisions);
        }
        result[result.Length - 1] = _builtPoints[segments * 3];
        return result;
    }
}
