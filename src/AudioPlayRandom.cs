/*
 * Plays clips from audioClips in a shuffled order, each clip once per round, and reshuffles when a
 * round runs out. When useRandomTime is set, Awake starts a coroutine that calls PlayRandom over
 * and over, waiting a random time between minTime and maxTime each time.
 */
using UnityEngine;

public class AudioPlayRandom : MonoBehaviour {

	AudioSource audioSource;
	public bool useRandomTime;
	public System.Collections.Generic.List<AudioClip> audioClips = new System.Collections.Generic.List<AudioClip>();
	public float minTime = 2f;
	public float maxTime = 4f;

	/// <summary>
	/// Index of the next clip to play; -1 means no round has started yet.
	/// </summary>
	int lastListIndex = -1;
	// Use this for initialization
	void Awake () {
		audioSource = GetComponent<AudioSource>();
		if (useRandomTime) {
			Randomizers.Shuffle<AudioClip> (audioClips);
			StartCoroutine (RandomCoroutine ());
		}
	}

	public void PlayRandom()
	{
		// A value equal to Count means every clip in the current round has been played.
		if(lastListIndex == -1 || lastListIndex >= audioClips.Count)
		{
			if (lastListIndex == -1) 
			{
				Randomizers.Shuffle<AudioClip> (audioClips);
			}
			//No se repita o todos se repitan
			if(audioClips.Count > 2 && lastListIndex != -1)
			{
				// lastListIndex points one past the clip just played, so with 3 clips it is 3 here
				// and lastClip is audioClips[2]. This check runs only when there are more than two
				// clips.
				AudioClip lastClip = audioClips[lastListIndex-1];

				while (true)
				{
					Randomizers.Shuffle<AudioClip> (audioClips);
					// Shuffles again until the new round does not start with the clip that ended
					// the last one.
					if (lastClip != audioClips [0])
						break;
				}
			}

			lastListIndex = 0;
		}
		audioSource.clip = audioClips [lastListIndex++];
		audioSource.Play ();
	}

	System.Collections.IEnumerator RandomCoroutine()
	{
		while (true) 
		{
			float time = Random.Range (minTime, maxTime);
			yield return new WaitForSeconds (time);
			PlayRandom ();
		}
	}
}
