/*
 * Animates an on-screen guide cursor. Each gesture method cross-fades the Animator to its clip by
 * name. The MoveTo overloads drive one shared TinyTween that moves the cursor and then calls an
 * optional completion callback. The tween is made on Awake or lazily by MoveTo, stays stopped
 * until used and is destroyed with the object. Starting a new move replaces the previous update
 * and completion callbacks and restarts the tween.
 */
using UnityEngine;

public class TutorialCursor : MonoBehaviour {
	public Animator animator;

	public AnimationClip showAnimation;
	public AnimationClip hideAnimation;
	public AnimationClip idleAnimation;
	public AnimationClip tapAnimation;
	public AnimationClip doubleTapAnimation;
	public AnimationClip mouseDownAnimation;
	public AnimationClip mouseUpAnimation;

	public ParticleSystem tapEffect;

	/// <summary>
	/// Read only when the tween is created, so later changes do not affect an existing tween.
	/// </summary>
	public bool unscaledTime;

	private TinyTween tween;
	private Vector3 startCursorPosition;

	protected bool visible = true;

	void Awake() {
		CreateTween();
	}

    /// <summary>
    /// Builds the tween only when none exists, so MoveTo can call it safely after DestroyTween.
    /// </summary>
    private void CreateTween() {
		if(tween == null) {
			tween = new TinyTween(1f, null, TinyTween.WrapMode.ONCE, null, null, null);
			tween.target = this;
			tween.unscaledTime = unscaledTime;
			tween.Stop();
		}
    }

    private void DestroyTween() {
		if(tween != null) {
			tween.Destroy();
			tween = null;
		}
    }

	void OnDestroy() {
		DestroyTween();
	}

	public void Idle(float duration = 0.1f) {
		animator.CrossFade(idleAnimation.name, duration);
	}

	public void Tap(float duration = 0.1f) {
		animator.CrossFade(tapAnimation.name, duration);
	}

	public void DoubleTap(float duration = 0.1f) {
		animator.CrossFade(doubleTapAnimation.name, duration);
	}

	public void MouseDown(float duration = 0.1f) {
		animator.CrossFade(mouseDownAnimation.name, duration);
	}

	public void MouseUp(float duration = 0.1f) {
		animator.CrossFade(mouseUpAnimation.name, duration);
	}

    public void MoveTo(Vector3 position, float duration = 1f, TinyTween.TinyTweenDelegate onComplete = null) {
		CreateTween();
		tween.duration = duration;
		tween.OnUpdate = delegate (TinyTween t) {
			// Lerping from the current position on each update compounds the progress, so the
			// cursor closes in ahead of easingProgress; z is kept so depth does not change.
			Vector3 pos = Vector3.Lerp(this.transform.position, position, t.easingProgress);
			pos.z = this.transform.position.z;
			this.transform.position = pos;
		};
		tween.OnComplete = onComplete;
		tween.Restart();
	}
	public void MoveTo(Transform target, Vector3 offset, float duration = 1f,
		TinyTween.TinyTweenDelegate onComplete = null) {

		// A null target does nothing, so onComplete is never called.
		if(target == null) {
			return;
		}

		// This overload fixes the start point and follows the target if it moves during the tween;
		// a destroyed target leaves the cursor where it is.
		startCursorPosition = this.transform.position;
		CreateTween();
		tween.duration = duration;
		tween.OnUpdate = delegate (TinyTween t) {
			if(target != null) {
				Vector3 pos = Vector3.Lerp(startCursorPosition, target.position + offset, t.easingProgress);
				pos.z = this.transform.position.z;
				this.transform.position = pos;
			}
		};
		tween.OnComplete = onComplete;
		tween.Restart();
	}

	/// <summary>
	/// The same move with a zero offset.
	/// </summary>
	public void MoveTo(Transform target, float duration = 1f,
		TinyTween.TinyTweenDelegate onComplete = null) {
		MoveTo(target, Vector3.zero, duration, onComplete);
	}
	
	public void Show(float duration = 0.1f) {
		animator.CrossFade(showAnimation.name, duration);
	}

	public void Hide(float duration = 0.1f) {
		animator.CrossFade(hideAnimation.name, duration);
	}

	/// <summary>
	/// Emits a single particle when a tap effect is assigned.
	/// </summary>
	public void ShowTapEffect() {
		if(tapEffect != null) {
			tapEffect.Emit(1);
		}
	}
}
