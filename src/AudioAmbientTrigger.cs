/*
 * Lets scene events switch the ambient sound: its own source starts silent and paused, and its two
 * methods hand that source to the ambient controller or return to the default.
 */
using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class AudioAmbientTrigger : MonoBehaviour {
	
	private AudioSource audioSource;

	void Awake () {
		audioSource = GetComponent <AudioSource>();
		audioSource.volume = 0;
		audioSource.Pause();
	}

	public void ActivateCustomAmbient () {
		AudioAmbientController.instance.ActivateCustomAmbient (audioSource);
	}

	public void DeactivateToDefaultAmbient () {
		AudioAmbientController.instance.DeactivateToDefaultAmbient ();
	}
}
