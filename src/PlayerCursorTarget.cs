/*
 * Gives a collider an explicit aim point for the cursor: this object's position or a target
 * transform's, shifted by a 2D offset in world or local units.
 */
using UnityEngine;

public class PlayerCursorTarget : MonoBehaviour
{
    public Transform target;
    public bool localTransform;
    public Vector2 offset;

    /// <summary>
    /// With localTransform, the offset is applied in this object's local space and so is scaled and
    /// rotated with it; otherwise it is added in world units and the returned z is 0.
    /// </summary>
    public Vector3 position
    {
        get
        {
            if (localTransform)
            {
                if (target == null)
                {
                    return transform.localToWorldMatrix.MultiplyPoint((Vector3)offset);
                }
                else
                {
                    // The target is brought into local space, its local z is dropped, the offset
                    // is added, and the point is converted back to world space.
                    return transform.localToWorldMatrix.MultiplyPoint((Vector3)((Vector2)transform.worldToLocalMatrix.MultiplyPoint(target.transform.position) + offset));
                }
            }
            else
            {
                if (target == null)
                {
                    return (Vector3)((Vector2)transform.position + offset);
                }
                else
                {
                    return (Vector3)((Vector2)target.transform.position + offset);
                }
            }

        }
    }
    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(position,0.1f);
    }
}
