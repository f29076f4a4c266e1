/*
 * Plays the assigned clip, if any, at this object's position, using the saved sound volume as its
 * loudness.
 */
using UnityEngine;

public class MenuPlaySound : MonoBehaviour {

    public AudioClip clip;
    public void Play()
    {
        if (clip != null)
        {
            AudioSource.PlayClipAtPoint(clip, transform.position, SaveManager.soundVolume);
        }
    }
}
