/*
 * Keeps a dragged or moving point on a Bezier spline by turning each movement into a signed
 * distance along the spline's tangent and returning the iterator's position. Iterate holds the
 * offset 0.01 units inside both ends and raises the end-reached event once per arrival. The event
 * re-arms only after the offset drops back below a slightly lower threshold, and it can optionally
 * set blocked, which freezes further movement.
 */
using UnityEngine;
using UnityEngine.Serialization;

[RequireComponent(typeof(BezierSplineComponent))]
public class SplineMovementBounds : AbstractMovementBounds {
    public BezierSplineComponent spline;

    protected BaseSpline.SplineIterator _iter;

    /// <summary>
    /// movement fraction
    /// </summary>
    public float dragSpeed = 0.4f;

    public bool blockWhenEndReached;
    public bool blocked;
    /// <summary>
    /// triggers end reached event after this point is reached
    /// </summary>
    [Header("End Reached")]
    [Range(0f, 1f)]
    public float endReachedPercent = 1;
    private bool endReached;
    [FormerlySerializedAs("onEndReached")]
    [SerializeField]
    protected TriggerEvent m_onEndReached = new TriggerEvent();

    /// <summary>
    /// Created on first access from the spline and bound to the spline component's transform.
    /// </summary>
    public BaseSpline.SplineIterator iter
    {
        get
        {
            if (_iter == null)
            {
                _iter = spline.Spline.GetIterator();
                _iter.SetTransform(spline.transform);
            }
            return _iter;
        }
    }

    /// <summary>
	/// Occurs when [on end reached].
	/// </summary>
    public TriggerEvent onEndReached
    {
        get
        {
            return m_onEndReached;
        }
        set
        {
            m_onEndReached = value;
        }
    }

    [System.Serializable]
    public class TriggerEvent : UnityEngine.Events.UnityEvent
    {}

    /// <summary>
    /// The given position is not used; the iterator steps 0.01 units forward from its current
    /// offset.
    /// </summary>
    public override Vector2 StartPosition(Vector2 position)
    {
        iter.Iterate(0.01f);
        return iter.GetPosition();
    }

    public override Vector2 MovePoint(Vector2 from, Vector2 to)
    {
        if (!blocked)
        {
            // calculate direction
            Vector2 dragDirection = to - from;
            Vector2 normalDirection = Vector2.zero;
            float magnitude = dragDirection.magnitude;

            if (magnitude != 0)
            {
                // The chained assignment normalises dragDirection in place; a zero-length drag
                // leaves a zero vector, so the dot product and the move are zero.
                normalDirection.x = dragDirection.x /= magnitude;
                normalDirection.y = dragDirection.y /= magnitude;
            }

            // dot by direction
            Vector2 tangent = iter.GetTangent();
            // Only the part of the drag along the tangent moves the point: a drag of length 2
            // along the tangent with dragSpeed 0.4 moves 0.8; a perpendicular drag moves nothing.
            float dot = Vector2.Dot(normalDirection, tangent.normalized);

            // move by direction & amount
            Iterate(dot * magnitude * dragSpeed);
        }

        return iter.GetPosition();
    }

    public override Vector2 Advance(Vector2 velocity, Vector2 lastPosition)
    {
        if (!blocked)
        {
            Vector2 tangent = iter.GetTangent();

            float dot = Vector2.Dot(velocity.normalized, tangent.normalized);

            // Unlike MovePoint, the full speed is applied whenever the velocity has any component
            // along the tangent; only its sign is taken from the dot product.
            if (dot > 0)
            {
                Iterate(velocity.magnitude);
            }
            else if (dot < 0)
            {
                Iterate(-velocity.magnitude);
            }
        }

        return iter.GetPosition();
    }

    public override bool OverlapPoint(Vector2 point)
    {
        return false;
    }

    private void Iterate(float distance)
    {
        // iterate the iterator
        iter.Iterate(distance);

        // Re-arming needs the offset 0.1 below the scaled length, while firing happens at 0.01
        // below it. With length 10 and endReachedPercent 1, the event fires at 9.99 and re-arms
        // below 9.9.
        if (iter.GetOffset() < (spline.Spline.Length - 0.1f)*endReachedPercent && endReached)
        {
            endReached = false;
        }

        // if iterator offset is 0, or the end of the spline, set it to within 0.01 units of its boundaries
        if (iter.GetOffsetPercent() == 0)
        {
            iter.SetOffset(0.01f);
        }
        else if (iter.GetOffset() >= (spline.Spline.Length - 0.01f)*endReachedPercent)
        {
            EndReached();
            // The offset is only pulled back when it passes Length - 0.01; with endReachedPercent
            // 0.5 the event fires at 4.995 and the offset stays where it is.
            iter.SetOffset(Mathf.Min(iter.GetOffset(), spline.Spline.Length - 0.01f));
        }
    }

    private void EndReached()
    {
        if (endReached)
        {
            return;
        }

        endReached = true;
        if (blockWhenEndReached)
        {
            // Once set, MovePoint and Advance only return the current position until blocked is
            // cleared.
            blocked = true;
        }
        m_onEndReached.Invoke();
    }
}
