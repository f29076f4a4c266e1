/*
 * Projects a blob shadow under the object onto whatever platform lies in the gravity direction.
 * Awake clones the shadow prefab once and parents it here. Each LateUpdate casts a ray along
 * Physics2D.gravity against the controller's platform mask. A miss hides the shadow; a hit places,
 * tilts, shrinks and fades it by distance.
 */
using UnityEngine;

public class CALDAZAShadowCaster : MonoBehaviour 
{
    public CALDAZACharacterController characterController;

    public SpriteRenderer shadowPrefab;
    protected SpriteRenderer shadow;
    public float maxDistance = 1f;

    void Awake()
    {
        GameObject shadowClone = GameObject.Instantiate(shadowPrefab.gameObject, transform.position, transform.rotation) as GameObject;
        shadowClone.transform.SetParent(transform);
        shadow = shadowClone.GetComponent<SpriteRenderer>();
    }

    void LateUpdate()
    {
        // The ray starts shifted by the controller's skinWidth along the object's own up axis
        // rather than at its pivot.
        Vector2 origin = transform.position + transform.up * characterController.skinWidth;
        RaycastHit2D hit = Physics2D.Raycast(origin, Physics2D.gravity, maxDistance, characterController.platformMask);
        if(hit)
        {
            shadow.enabled = true;

            // Angle of the surface normal measured from straight up: a flat floor with normal
            // (0,1) gives atan2(1,0) − π/2 = 0.
            float angle = Mathf.Atan2(hit.normal.y, hit.normal.x) - Mathf.PI * 0.5f;
            // On surfaces steeper than 0.4π (72°) the shadow stays enabled but keeps its previous
            // position, rotation, scale and alpha.
            if(Mathf.Abs(angle) <= Mathf.PI * 0.4f) 
            {
                float distance = Vector2.Distance(transform.position, hit.point);
                // Example: maxDistance 1 and a hit 0.25 away give scale and alpha 0.75; at or
                // beyond maxDistance both reach 0.
                float scale = 1 - Mathf.Clamp01(distance / maxDistance);
                shadow.transform.position = new Vector3(hit.point.x, hit.point.y, transform.position.z);
                shadow.transform.rotation = Quaternion.Euler(0, 0, angle * Mathf.Rad2Deg);

                shadow.transform.localScale = new Vector3(scale, scale, 1);

                Color color = shadow.color;
                color.a = scale;
                shadow.color = color;
            }
        } else {
            shadow.enabled = false;
        }
    }
}
