/*
 * Stretches this object to cover the camera's view, also in the editor. Each LateUpdate it
 * measures the world span between the viewport corners and places the object just past the near
 * clip plane.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Vignette : MonoBehaviour {
	public Camera camera;

	private Vector3 originalLocalScale;

	void LateUpdate () {
		if (camera == null) {
			return;
		}

		// Viewport (0,0) and (1,1) are the bottom-left and top-right corners, so their difference
		// is the visible width and height.
		Vector2 startPos = camera.ViewportToWorldPoint(Vector3.zero);
		Vector2 endPos = camera.ViewportToWorldPoint(Vector3.one);

		// This is a local position, so it lands in front of the camera only when the object is the
		// camera's child.
		transform.localPosition = new Vector3(0f, 0f, camera.nearClipPlane + 0.2f);
		transform.localScale = new Vector3(Mathf.Abs(startPos.x - endPos.x), Mathf.Abs(startPos.y - endPos.y), 1f);
	}
}
