/*
 * Fades a group of mesh, sprite and SVG renderers between minAlpha and maxAlpha with a TinyTween,
 * switching the root object and an optional blocking collider with the visibility. Show and Hide
 * set state, whose setter plays the tween forward or backward; each tween update computes the
 * alpha and writes it to every listed renderer. ForceShow and ForceHide apply the end value at
 * once instead of animating.
 */
using UnityEngine;

/// <summary>
/// Groups the root object to activate and the renderers whose color alpha is faded.
/// </summary>
[System.Serializable]
public class VisibilityTriggerTarget
{
	public GameObject root;
	public MeshFilter[] meshFilters;
	public SpriteRenderer[] spritesRenderers;
	public SVGImporter.VrSVGRenderer[] svgRenderers;
}

public class VisibilityTrigger : MonoBehaviour
{
	public enum VisibilityState
	{
		NONE,
		SHOW,
		HIDE
	}

	public VisibilityTriggerTarget target;
	public bool visibleOnAwake = true;
	[Range(0f, 1f)]
	public float minAlpha;
	[Range(0f, 1f)]
	public float maxAlpha = 1f;
	public AnimationCurve easing = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

	[Range(0f, float.MaxValue)]
	public float duration = 1f;

	[SerializeField]
	protected VisibilityState _state;
	public VisibilityState state {
		get { return _state; }
		set {
			if (_state == value) { return; }
			// Init builds the tween on demand, since state may be set from outside before Start
			// has run.
			Init();
			_state = value;
			if (_state == VisibilityState.SHOW) {
				tween.direction = true;
				tween.Play();
			} else if (_state == VisibilityState.HIDE) {
				tween.direction = false;
				tween.Play();
			}
		}
	}

	public Collider2D blockingCollider;

	private TinyTween tween;
	private bool firstVisibleOnAwake;

	private void Init()
	{
		if (tween == null) {
			tween = new TinyTween(duration, easing, TinyTween.WrapMode.ONCE, null, OnTweenUpdate, null);
			tween.target = this;
			tween.Stop();
		}
	}

	private void Start()
	{
		if (visibleOnAwake) {
			if (maxAlpha != 0f) {
				SetTargetActive(true);
			}
			ChangeMeshAlpha(maxAlpha);
			firstVisibleOnAwake = true;
			if (blockingCollider != null) {
				blockingCollider.enabled = true;
			}
		} else {
			if (minAlpha == 0f) {
				SetTargetActive(false);
			}
			ChangeMeshAlpha(minAlpha);
			if (blockingCollider != null) {
				blockingCollider.enabled = false;
			}
		}
			
		Init();
		// When starting visible, the tween is parked at its end so a later Hide fades down from
		// maxAlpha.
		if (firstVisibleOnAwake) {
			tween.progress = tween.duration;
			firstVisibleOnAwake = false;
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
		// The root is activated once the fade leaves zero, unless maxAlpha is 0, and deactivated
		// at zero only when minAlpha is 0, i.e. fully transparent; e.g. min 0, max 1 and progress
		// 0.5 give alpha 0.5 with the root active.
		if (progress > 0f) {
			if (maxAlpha != 0f) {
				SetTargetActive(true);
			}
		} else if (progress <= 0f && minAlpha == 0f) {
			SetTargetActive(false);
		}
		ChangeMeshAlpha(Mathf.Lerp(minAlpha, maxAlpha, progress));
	}

	protected void SetTargetActive(bool active) {
		if (target == null) { return; }
		if (target.root == null) { return; }
		target.root.SetActive(active);
	}

	protected void ChangeMeshAlpha(float alpha) {
		if (target == null) { return; }
		UpdateMeshFilters(alpha);
		UpdateSpriteRenderers(alpha);
		UpdateSVGRenderers(alpha);
	}

	private void UpdateMeshFilters(float alpha)
	{
		// Meshes without vertex colors are skipped, as they have no alpha to change.
		if (target.meshFilters == null || target.meshFilters.Length == 0) {
			return;
		}
		int meshFilterLength = target.meshFilters.Length;
		int i = 0, j = 0;
		for (i = 0; i < meshFilterLength; i++) {
			if (target.meshFilters[i] == null || target.meshFilters[i].mesh == null || target.meshFilters[i].mesh.colors == null || target.meshFilters[i].mesh.colors.Length == 0) {
				continue;
			}
			// Mesh.colors returns a copy, so the edited array must be assigned back to take
			// effect.
			Color[] colors = target.meshFilters[i].mesh.colors;
			int colorsLength = colors.Length;
			for (j = 0; j < colorsLength; j++) {
				colors[j].a = alpha;
			}
			Mesh mesh = target.meshFilters[i].mesh;
			mesh.colors = colors;
			target.meshFilters[i].mesh = mesh;
		}
	}

	private void UpdateSpriteRenderers(float alpha)
	{
		if (target.spritesRenderers == null || target.spritesRenderers.Length == 0) {
			return;
		}
		int spritesRenderersLength = target.spritesRenderers.Length;
		int i = 0;
		for (i = 0; i < spritesRenderersLength; i++) {
			if (target.spritesRenderers[i] == null) { continue; }
			Color color = target.spritesRenderers[i].color;
			color.a = alpha;
			target.spritesRenderers[i].color = color;
		}
	}

	private void UpdateSVGRenderers(float alpha)
	{
		if (target.svgRenderers == null || target.svgRenderers.Length == 0) {
			return;
		}
		int svgsRenderersLength = target.svgRenderers.Length;
		int i = 0;
		for (i = 0; i < svgsRenderersLength; i++) {
			if (target.svgRenderers[i] == null) { continue; }
			Color color = target.svgRenderers[i].color;
			color.a = alpha;
			target.svgRenderers[i].color = color;
		}
	}

	public void Show() {
		state = VisibilityState.SHOW;
		if (blockingCollider != null) {
			blockingCollider.enabled = true;
		}
	}

	public void ForceShow() {
		Show();
		// Stops the tween that Show started, sets it to full progress and calls OnTweenUpdate
		// directly so the final alpha is applied right away.
		tween.Stop();
		tween.normalizedProgress = 1f;
		OnTweenUpdate(tween);
	}

	public void Hide() {
		state = VisibilityState.HIDE;
		if (blockingCollider != null) {
			blockingCollider.enabled = false;
		}
	}

	public void ForceHide() {
		Hide();
		tween.Stop();
		// Jumps to the start of the fade, i.e. minAlpha.
		tween.normalizedProgress = 0f;
		OnTweenUpdate(tween);
	}
}
