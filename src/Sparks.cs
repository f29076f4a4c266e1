/*
 * Fires repeated bursts of sparks. Each ignition picks a random size, alpha and duration, emits
 * particles scaled by that size, and restarts a tween that drives the ignite sprite's scale and
 * alpha through two curves. IgniteSparks stops any tracked coroutine before starting a new one,
 * and the coroutine calls it again after a random delay while repeat is set. OnEnable hides the
 * sprite and starts the cycle; OnDisable stops it.
 */
using UnityEngine;
using System.Collections;

public class Sparks : MonoBehaviour {

	[Header("Spark Particles")]
    public ParticleSystem sparkParticles;
	
	[Header("Spark Ignite Sprite")]
    public SpriteRenderer sparkIgnite;
	public AnimationCurve sparkIgniteAlphaCurve;
	public AnimationCurve sparkIgniteSizeCurve;

	private Coroutine lastCoroutine;
	private TinyTween tween;

    public bool repeat = true;
    public int emitMin = 10;
    public int emitMax = 20;
    public float delayMin = 1f;
    public float delayMax = 1.5f;

    public float sparkIgniteMinDuration = 0.2f;
	public float sparkIgniteMaxDuration = 0.5f;
	public float sparkIgniteMinSize = 0.5f;
    public float sparkIgniteMaxSize = 1.5f;
    public float sparkIgniteMinAlpha = 0.25f;
    public float sparkIgniteMaxAlpha = 0.5f;

	private float sparkIgniteSize;
	private float sparkAlpha;

	void Awake () {
		// The tween is created stopped, so nothing animates until the first ignition sets its real
		// duration.
		tween = new TinyTween(1f);
		tween.target = this;
		tween.OnUpdate = TweenOnUpdate;
		tween.Stop();
	}

	void TweenOnUpdate (TinyTween tween) {
		if (sparkIgnite != null)
		{
			// sparkAlpha and sparkIgniteSize are the peaks picked for the current ignition; the
			// curves shape them over the tween's progress.
			float alpha = sparkAlpha * sparkIgniteAlphaCurve.Evaluate(tween.normalizedProgress);
			float size = sparkIgniteSize * sparkIgniteSizeCurve.Evaluate(tween.normalizedProgress);

			sparkIgnite.transform.localScale = new Vector3(size, size, size);

			Color color = sparkIgnite.color;
			color.a = alpha;
			sparkIgnite.color = color;
		}
	}

	void OnEnable () {
        if (sparkParticles != null)
		{
			sparkParticles.Clear();
		}

		if (sparkIgnite != null)
		{
			sparkIgnite.transform.localScale = Vector3.zero;

			Color color = sparkIgnite.color;
			color.a = 0f;
			sparkIgnite.color = color;
		}

        IgniteSparks();
	}

	public void IgniteSparks () {
		// Stopping the previous coroutine keeps a single ignition loop running when IgniteSparks
		// is called from outside.
		if (lastCoroutine != null) {
			StopCoroutine(lastCoroutine);
			lastCoroutine = null;
		}

		lastCoroutine = StartCoroutine(IgniteSparksCoroutine());
	}

	void OnDisable () {
		if (lastCoroutine != null) {
			StopCoroutine(lastCoroutine);
		}
		lastCoroutine = null;
	}

	IEnumerator IgniteSparksCoroutine () {
        // An inactive component waits one frame and then carries on regardless.
        if (!isActiveAndEnabled) {
            yield return null;
        }

        sparkIgniteSize = Mathf.Lerp(sparkIgniteMinSize, sparkIgniteMaxSize, UnityEngine.Random.value);
		sparkAlpha = Mathf.Lerp(sparkIgniteMinAlpha, sparkIgniteMaxAlpha, UnityEngine.Random.value);
		tween.duration = Mathf.Lerp(sparkIgniteMinDuration, sparkIgniteMaxDuration, UnityEngine.Random.value);

        if (sparkParticles != null)
		{
			// Picking 15 from the 10–20 range with a size of 1.2 emits 18 particles.
			sparkParticles.Emit(Mathf.RoundToInt(Mathf.Lerp(emitMin, emitMax, UnityEngine.Random.value) * sparkIgniteSize));
		}

		tween.Restart();

        if (isActiveAndEnabled && repeat) {
            yield return new WaitForSeconds(Mathf.Lerp(delayMin, delayMax, UnityEngine.Random.value));

            // The next ignition runs as a fresh coroutine, which IgniteSparks records in
            // lastCoroutine so OnDisable can stop it.
            IgniteSparks();
        }
    }

    void OnDestroy () {
		if (tween != null)
		{
			tween.Destroy();
			tween = null;
		}
	}
}
