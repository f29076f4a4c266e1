/*
 * Sets an AudioSource's volume from how fast its object moves in the XY plane: the speed, mapped
 * between minSpeed and maxSpeed, gives a target volume that the current volume eases toward, and
 * pitch follows the volume.
 */
using UnityEngine;

public class AudioSourceMoving : MonoBehaviour {

	public float fadeout = 10f;
	public float minSpeed = 0.01f;
	public float maxSpeed = 1.0f;
	public float pitchAmount = 1.0f;

	Vector3 lastPosition;
	AudioSource audioSource;
	float lastVolume;

	void Awake () {
		lastPosition = transform.position;
		if (audioSource == null) {
			audioSource = GetComponent<AudioSource>();
		}
	}

	void OnEnable () {
		lastPosition = transform.position;
	}

	void Update () {
		float speed = 0f;
		float volume = 0f;
		if (Time.deltaTime != 0f) {
			// The Vector2 cast drops depth. For example, 0.05 units in a 0.02 s frame is 2.5
			// units/s, which with the default range clamps to a target volume of 1.
			speed = ((Vector2)(transform.position - lastPosition)).magnitude / Time.deltaTime;
			volume = Mathf.InverseLerp (minSpeed, maxSpeed, speed);
		}

		float v = Mathf.Lerp (audioSource.volume, volume, Time.deltaTime * fadeout);
		if (audioSource.volume != v) {
			audioSource.volume = v;
			audioSource.pitch = Mathf.Lerp (1f, v, pitchAmount); //math curve, when speed go up, pitch got low
			Audio.CheckMuted (audioSource);
		}

		lastPosition = transform.position;
	}
}
