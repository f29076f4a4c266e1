/*
 * Turns the object by up to angle degrees over duration when a finger-down lands on its collider,
 * using a one-shot tween shaped by the easing curve. Rotation is measured from the z angle read in
 * Awake. Finger-down is handled only while the component is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]

public class WobbleOnTapEffect : MonoBehaviour {
	private TinyTween tween;
	private float startRotation;

	public AnimationCurve easing = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
	public float duration = 0.5f;
	public float angle = 45f;

	void Awake () {
		startRotation = transform.eulerAngles.z;
		// duration and easing are read only once here, so later changes to them in the Inspector
		// do not reach the tween.
		tween = new TinyTween(duration, easing, TinyTween.WrapMode.ONCE, null, OnTweenUpdate);
		tween.target = this;

		tween.Stop();
	}

	void OnTweenUpdate (TinyTween tween) {
		// With the default curve, progress 0→1 takes the object from startRotation to
		// startRotation + angle, ending turned by 45°.
		transform.rotation = Quaternion.Euler(0f, 0f, startRotation + angle * tween.easingProgress);
	}

	void OnEnable () {
		FingerGestures.OnFingerDown += HandleOnTap;
	}

	void HandleOnTap (int fingerIndex, Vector2 fingerPos) {
		if (CameraRaycast.Raycast(fingerPos, GetComponent<Collider2D>())) {
			// A tap mid-wobble restarts the motion from the beginning.
			tween.Restart();
		}
	}

	void OnDisable () {
		FingerGestures.OnFingerDown -= HandleOnTap;
	}

	void OnDestroy () {
		if (tween != null)
		{
			tween.Destroy();
			tween = null;
		}
	}
}
