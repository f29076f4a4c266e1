/*
 * Moves a hint marker across a list of targets. A looping TinyTween of length delayShow calls
 * OnTweenUpdate on each update, which places the SVG UV modifier's transform on the target at
 * _currentIndex. Next, Previous and destinationIndex choose the target, and Play, Stop, Restart
 * and Reset control the tween. If Reset runs before Awake, it is only flagged, then replayed as
 * Reset(true) once the tween exists.
 */
using UnityEngine;
using SVGImporter;
using SVGImporter.Utils;

public class InteractionHint : MonoBehaviour
{
    public static float delayShow = 5f;
    public static float starDuration = 1f;
    public SVGUVModifier uvModifier;
    /// <summary>
    /// The targets. It defines the order in wich will be interacting.
    /// </summary>
    public Transform[] interactionTargets;
    public bool autoStart = false;

    protected int _destinationIndex;
    /// <summary>
    /// Gets or sets the index of the destination.
    /// </summary>
    /// <value>The index of the destination.</value>
    [HideInInspector]
    public int destinationIndex {
        get {
            return _destinationIndex;
        }
        set {
            // Keeps the index inside the array: with 4 targets, 7 becomes 3 and -2 becomes 0.
            _destinationIndex = Mathf.Clamp (value, 0, interactionTargets.Length - 1);
        }
    }
    protected int _currentIndex;


    protected InteractionHintRenderer rendererInstance;
    protected TinyTween tween;
    /// <summary>
    /// Set by Reset so that a call made before Awake, while tween is still null, is repeated with
    /// restart after Awake builds the tween.
    /// </summary>
    protected bool reset;
    void Awake () {
        tween = new TinyTween (delayShow, null, TinyTween.WrapMode.LOOP, null, OnTweenUpdate);
        tween.target = this;
        // The tween is created playing and is stopped here unless autoStart is set.
        if(!autoStart)
            tween.Stop ();
        if (reset) {
            Reset (true);
            reset = false;
        }
    }

    void OnDestroy() {
        if (tween != null) {
            tween.Destroy ();
            tween = null;
        }
    }

    protected void OnTweenUpdate (TinyTween tween) {
        if (interactionTargets != null && interactionTargets.Length > 0
            && interactionTargets [_currentIndex] != null) {
            uvModifier.svgTransform.position = interactionTargets [_currentIndex].position;
        }
        // Maps tween.progress into the window from delayShow - starDuration to delayShow, clamped
        // to 0..1. With the defaults 5 and 1, any progress at or below 4 gives 0, so _currentIndex
        // takes the destination before the last starDuration of each loop.
        float progress = Mathf.InverseLerp (delayShow - starDuration, delayShow, tween.progress);
        if (progress == 0) {
            _currentIndex = _destinationIndex;
        }
    }

    public void Reset( bool restart = false )
    {
        reset = true;
        _currentIndex = 0;
        _destinationIndex = 0;
        if (restart && tween != null && !tween.beingDestroyed) {
            tween.Restart ();
            // Runs the update at once so the marker moves without waiting for the next tween tick.
            OnTweenUpdate (tween);
        }
    }

    /// <summary>
    /// Hints the restart.
    /// </summary>
    public void Restart()
    {
        tween.Restart ();
        OnTweenUpdate (tween);
    }

    public void Stop() {
        tween.Stop ();
        // Refreshes the marker position right away, even though the tween is now stopped.
        OnTweenUpdate (tween);
    }

    public void Play() {
        tween.Play ();
    }

    public void Next() {
        // There is no place to go.
        if (interactionTargets == null || interactionTargets.Length <= 1)
            return;
        // Wraps forward, so with 3 targets index 2 goes to 0. While the tween is in its
        // zero-progress range, the next update replaces this value with _destinationIndex.
        _currentIndex = SVGMath.PositiveModulo (_currentIndex + 1, interactionTargets.Length);
    }

    public void Previous() {
        // There is no place to go.
        if (interactionTargets == null || interactionTargets.Length <= 1)
            return;
        // Wraps backward, so with 3 targets index 0 goes to 2.
        _currentIndex = SVGMath.PositiveModulo (_currentIndex - 1, interactionTargets.Length);
    }
}
