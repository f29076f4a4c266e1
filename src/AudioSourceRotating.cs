/*
 * Same volume and pitch scheme as the moving version, but driven by rotation: degrees turned since
 * the previous frame, per second.
 */
using UnityEngine;

public class AudioSourceRotating : MonoBehaviour {

	public float fadeout = 1f;
	public float minSpeed = 0.1f;
	public float maxSpeed = 5.0f;
	public float pitchAmount = 1.0f;

	Quaternion lastAngle;
	AudioSource audioSource;

	void Awake () {
		lastAngle = transform.rotation;
		if (audioSource == null) {
			audioSource = GetComponent<AudioSource>();
		}
	}

	void OnEnable () {
		lastAngle = transform.rotation;
	}

	void Update () {
		float speed = 0f;
		float volume = 0f;
		// While time is paused the target volume is 0, but the easing factor below is also 0, so
		// the volume stays where it is.
		if (Time.deltaTime != 0f) {
			speed = Mathf.Abs (Quaternion.Angle (lastAngle, transform.rotation)) / Time.deltaTime;
			volume = Mathf.InverseLerp (minSpeed, maxSpeed, speed);
		}

		// With fadeout 1 and 0.02 s frames, the volume moves 2% of the way to its target each
		// frame.
		float v = Mathf.Lerp (audioSource.volume, volume, Time.deltaTime * fadeout);
		if (audioSource.volume != v) {
			audioSource.volume = v;
			audioSource.pitch = Mathf.Lerp (1f, v, pitchAmount); //math curve, when speed go up, pitch got low
			Audio.CheckMuted (audioSource);
		}

		lastAngle = transform.rotation;
	}
}
