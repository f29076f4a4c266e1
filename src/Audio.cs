using UnityEngine;

[ExecuteInEditMode] //needed for froze audio until start of the game, to allow preview
[RequireComponent (typeof (AudioSource))]
public class Audio : MonoBehaviour {
	//I set z value to -5, to get play squash and stretch effect, it gets distorted for value of 0 when player is standing
	private const float ZPOSITION =-5f;


	void Awake () {
		SetupPosition ();
	}


	void SetupPosition () {
		if( Application.isPlaying == false ) {
			transform.position = new Vector3( transform.position.x, transform.position.y, 0f );
		} else {
			transform.position = new Vector3( transform.position.x, transform.position.y, ZPOSITION );
		}

	}

	/// <summary>
	/// Keeps playback in step with volume: resumes a silent source once its volume rises above zero
	/// and pauses it at zero.
	/// </summary>
	public static void CheckMuted(AudioSource audioSource) {
		if (audioSource.volume > 0 && audioSource.isPlaying == false) {
			audioSource.Play();
		}

		if (audioSource.volume == 0 && audioSource.isPlaying == true) {
			audioSource.Pause();
		}
	}

	/// <summary>
	/// Play is called by name, so renaming it would break this delayed call.
	/// </summary>
	public void PlayDelayed (float time) {
		Invoke ("Play", time);
	}

	void Play () {
		GetComponent <AudioSource> ().Play ();
	}
		
}
