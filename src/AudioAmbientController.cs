/*
 * Singleton that owns the scene's ambient sound. On Awake it fades its own AudioSource in,
 * ActivateCustomAmbient cross-fades from the current source to another, and
 * DeactivateToDefaultAmbient returns to the original source. Three fields track the default,
 * current and outgoing sources, and one coroutine at a time sets their volumes along fadeoutCurve,
 * calling Audio.CheckMuted so silent sources pause and audible ones play.
 */
using UnityEngine;
using System.Collections;

public class AudioAmbientController : MonoBehaviour {

	static private AudioAmbientController _instance;
	static public AudioAmbientController instance { get { return _instance; } }

	public float crossFadeDuration = 2f;

	public AnimationCurve fadeoutCurve;

	AudioSource actualAudioSource;
	AudioSource oldAudioSource;
	AudioSource defaultAudioSource;

	float normalVolume;

	bool fadeInCompleted;
	bool defaultAudio = true;

	void Awake () {
		if (_instance != null) {
			Debug.LogError ("AudioAmbientController should be singleton!!!");
		} else {
			_instance = this;
		}
		defaultAudioSource = oldAudioSource = actualAudioSource = GetComponent <AudioSource> ();
		StartCoroutine (FadeIn());
	}

	public void ActivateCustomAmbient (AudioSource audioSource) {
		// Asking for the source that is already current does nothing, so repeated trigger calls do
		// not restart the fade.
		if (actualAudioSource == audioSource) {
			return;
		}
		// A source still fading out from an unfinished cross-fade is not faded any further, so it
		// is silenced.
		if (oldAudioSource != actualAudioSource && oldAudioSource != audioSource) {
			oldAudioSource.volume = 0f;
			Audio.CheckMuted (oldAudioSource);
		}
		oldAudioSource = actualAudioSource;
		actualAudioSource = audioSource;

		// Stops the initial fade-in or any cross-fade in progress so two fades never write the
		// same volumes.
		StopAllCoroutines ();
		StartCoroutine (CrossFade ());
	}

	public void DeactivateToDefaultAmbient () {
		ActivateCustomAmbient (defaultAudioSource);
	}

	IEnumerator FadeIn () {
		float target = 1f;
		bool end = false;

		normalVolume = 0f;
		while (true) {
			// normalVolume rises linearly with time: with crossFadeDuration 2 and 0.02 s frames it
			// gains 0.01 per frame and reaches 1 after about 100 frames.
			normalVolume += Time.deltaTime / crossFadeDuration;
			if (normalVolume >= target) {
				normalVolume = target;
				end = true;
				actualAudioSource.volume = normalVolume;
			} else {
				actualAudioSource.volume = fadeoutCurve.Evaluate (normalVolume);
			}

			Audio.CheckMuted (actualAudioSource);

			if (end == true) {
				break;
			}

			yield return new WaitForEndOfFrame ();
		}

		fadeInCompleted = true;
	}

	IEnumerator CrossFade () {
		float target = 1f;
		bool end = false;

		normalVolume = 0f;
		while (true) {
			normalVolume += Time.deltaTime / crossFadeDuration;
			if (normalVolume >= target) {
				normalVolume = target;
				end = true;
				// The last step writes exactly 1 and 0 instead of curve values, so the fade ends
				// at full and silent volume whatever shape the curve has.
				actualAudioSource.volume = normalVolume;
				oldAudioSource.volume = 1f - normalVolume;
			} else {
				actualAudioSource.volume = fadeoutCurve.Evaluate (normalVolume);
				oldAudioSource.volume = 1f - fadeoutCurve.Evaluate (normalVolume);
			}

			Audio.CheckMuted (actualAudioSource);
			Audio.CheckMuted (oldAudioSource);

			if (end == true) {
				break;
			}

			yield return new WaitForEndOfFrame ();
		}
	}
}
