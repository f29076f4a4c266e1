/*
 * When Wiggle is called, rotates this object from its starting z angle toward startRotation +
 * angle along an easing curve. It uses a one-shot tween that is created stopped in Awake and
 * destroyed together with the object.
 */
using UnityEngine;

public class WiggleTrigger : MonoBehaviour
{
	private TinyTween tween;

	private float startRotation;

	public float		duration = 0.5f;
	public float 		angle = 45f;
	public AnimationCurve easing = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

	void Awake()
	{
		// Captured once, so every restart begins from the original angle rather than from wherever
		// the last wiggle left off.
		startRotation 	= transform.eulerAngles.z;

		// setup tween
		tween = new TinyTween(
			duration,
			easing,
			TinyTween.WrapMode.ONCE,
			null,
			OnTweenUpdate);
		
		tween.target = this;
		tween.Stop();
	}
	private void OnTweenUpdate(TinyTween tween)
	{
		// With angle 45 and easingProgress 0.5, the object sits 22.5° past its start.
		transform.rotation = Quaternion.Euler(0f, 0f, startRotation + angle * tween.easingProgress);
	}
	void OnDestroy()
	{
		if(tween != null)
		{
			tween.Destroy();
			tween = null;
		}
	}

	public void Wiggle()
	{
		tween.Restart();
	}
}
