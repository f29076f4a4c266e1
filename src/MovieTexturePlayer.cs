/*
 * Stores only references: a RawImage, an AudioSource and an onComplete callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class MovieTexturePlayer : MonoBehaviour {
    public RawImage rawImg;
    public AudioSource audMovie;
    public System.Action onComplete;
}
