/*
 * Places a blob shadow under the object. Awake creates the shadow from the prefab as a child. Each
 * LateUpdate casts a ray along gravity, up to maxDistance, against platformMask. On a hit the
 * shadow is placed at the hit point, tilted to the surface, and shrunk and faded with distance;
 * with no hit it is hidden.
 */
using UnityEngine;

public class ShadowCaster : MonoBehaviour {
	public LayerMask platformMask;
	public SpriteRenderer shadowPrefab;
	protected SpriteRenderer shadow;
	public float maxDistance = 1f;


	void Awake () {
		GameObject shadowInstance = (GameObject)Instantiate(shadowPrefab.gameObject, transform.position, transform.rotation);
		shadowInstance.transform.SetParent(transform);

		shadow = shadowInstance.GetComponent<SpriteRenderer>();
	}

	void LateUpdate () {
		RaycastHit2D hit = Physics2D.Raycast(transform.position, Physics2D.gravity, maxDistance, platformMask);
		if (hit)
		{
			shadow.enabled = true;
            // This is the surface tilt: flat ground with normal (0,1) gives π/2 - π/2 = 0.
            float normalAngle = Mathf.Atan2(hit.normal.y, hit.normal.x) - Mathf.PI * 0.5f;

            // Only surfaces within 72° of flat update the shadow. A steeper hit leaves it enabled
            // where it last was.
            if (Mathf.Abs(normalAngle) <= Mathf.PI * 0.4f) {
				float distance = Vector2.Distance(transform.position, hit.point);
				// With maxDistance 1 and a distance of 0.25, size is 0.75, which is used for both
				// scale and alpha.
				float size = 1f - Mathf.Clamp01(distance / maxDistance);
				
				shadow.transform.position = new Vector3(hit.point.x, hit.point.y, transform.position.z);
                shadow.transform.rotation = Quaternion.Euler(0f, 0f, normalAngle * Mathf.Rad2Deg);
                shadow.transform.localScale = new Vector3(size, size, 1f);

                Color color = shadow.color;
                color.a = size;
                shadow.color = color;
			}
		}
		else
		{
			shadow.enabled = false;
		}
	}
}
