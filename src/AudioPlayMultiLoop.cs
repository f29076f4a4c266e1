/*
 * Plays a list of clips back to back in shuffled order and reshuffles each time the list is used
 * up; the Fisher–Yates Shuffle extension below does the reordering.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioPlayMultiLoop : MonoBehaviour {

	public bool playOnAwake;

	public List<AudioClip> audioClips = new List <AudioClip>();

	AudioSource audioSource;
	Coroutine playLoop;

	int lastListIndex = -1;

	void Awake () {
		audioSource = GetComponent <AudioSource> ();
		if (playOnAwake) {
			StartLoop ();
		}
	}

	public void StartLoop () {
		playLoop = StartCoroutine (PlayLoop());
	}

	public void StopLoop () {
		StopCoroutine (playLoop);
		audioSource.Stop ();
	}

	IEnumerator PlayLoop () {
		while (true) {
			// -1 marks the first pass, and an index past the end starts a new shuffled round, so
			// each clip plays once per round.
			if (lastListIndex == -1 || lastListIndex >= audioClips.Count) {
				audioClips.Shuffle ();
				lastListIndex = 0;
			}

			audioSource.clip = audioClips [lastListIndex++];

			audioSource.Play ();

			yield return new WaitForSeconds (audioSource.clip.length);
		}
	}
}

public static class Randomizers {
	public static void Shuffle<T>(this IList<T> list) {
		int n = list.Count;
		while (n > 1) {
			n--;
			// k is drawn from 0..n inclusive, because the integer Range excludes its maximum, so
			// an element can stay where it is.
			int k = Random.Range (0, n + 1);
			T value = list[k];
			list[k] = list[n];
			list[n] = value;
		}
	}
}
