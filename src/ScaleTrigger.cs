/*
 * Scales target between minScale and maxScale with an eased TinyTween. Grow and Shrink set state,
 * whose setter points the tween forward or backward and plays it, and each tween update writes the
 * interpolated scale. Awake applies the starting scale and places the tween at the matching end.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScaleTrigger : MonoBehaviour
{
	public enum ScaleState
	{
		NONE,
		GROW,
		SHRINK
	}

	public Transform target;
	public bool scaleOnAwake = true;
	public bool playOnAwake;
	public Vector2 minScale = Vector2.one;
	public Vector2 maxScale = Vector2.one * 2f;
	public AnimationCurve easing = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

	[Range(0f, float.MaxValue)]
	public float duration = 1f;

	[SerializeField]
	protected ScaleState _state;
	public ScaleState state {
		get { return _state; }
		// Setting the current state again is ignored, so repeated Grow calls do not restart the
		// tween; NONE changes state without playing.
		set {
			if (_state == value) { return; }
			_state = value;
			if (_state == ScaleState.GROW) {
				tween.direction = true;
				tween.Play();
			} else if (_state == ScaleState.SHRINK) {
				tween.direction = false;
				tween.Play();
			}
		}
	}

	private TinyTween tween;
	private bool firstVisibleOnAwake;

	private void Awake()
	{
		if (scaleOnAwake) {
			ChangeScale(maxScale);
			firstVisibleOnAwake = true;
		} else {
			ChangeScale(minScale);
		}

		tween = new TinyTween(duration, easing, TinyTween.WrapMode.ONCE, null, OnTweenUpdate, null);
		tween.Stop();
		tween.target = this;
		// With scaleOnAwake the target already shows maxScale, so progress is moved to the end and
		// a later Shrink runs from full size down.
		if (firstVisibleOnAwake) {
			tween.progress = tween.duration;
			firstVisibleOnAwake = false;
		}
		if (playOnAwake) {
			tween.Play();
		}
	}

	private void OnDestroy()
	{
		if (tween != null) {
			tween.Destroy();
			tween = null;
		}
	}

	private void OnTweenUpdate(TinyTween tween)
	{
		float progress = tween.easingProgress;
		// E.g. minScale (1,1), maxScale (2,2) and eased progress 0.25 give (1.25,1.25);
		// ChangeScale keeps z at 1.
		ChangeScale(minScale + (maxScale - minScale) * progress);
	}

	protected void ChangeScale(Vector2 scale) {
		if (target == null) { return; }
		target.localScale = new Vector3(scale.x, scale.y, 1f);
	}

	public void Grow()
	{
		state = ScaleState.GROW;
	}

	public void Shrink()
	{
		state = ScaleState.SHRINK;
	}
}
