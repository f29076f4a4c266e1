/*
 * Animates an eye every LateUpdate: the pupil slides toward the player within a disc, an
 * open/blink cycle swaps which graphics are active, and an optional eyebrow bobs on its own timer.
 * Start fetches the player and a small per-instance offset that stretches both cycles. Clearing
 * eyeOpen shows the blink graphic and zeroes all timers, and Blink shortens the current open
 * phase.
 */
using System;

using UnityEngine;

public class EyeController : MonoBehaviour
{
    /// <summary>
    /// Fetched once in Start; LateUpdate returns early while it is null.
    /// </summary>
    private Transform characterTransform;
    
    public Transform eyeGraphics;
    public Transform blinkGraphics;
    public Transform pupilGraphics;
    public Transform eyebrowGraphics;

    public float areaRadius = 3f;

    [Header("Eye")]
    public float pupilMoveRadius = 0.25f;
    public float blinkInterval = 3f;
    public float blinkDuration = 0.1f;

    [Header("Eyebrow")]
    public float eyeBrowWiggleInterval = 2f;
    public float eyeBrowWiggleScale = 0.025f;
    public float eyeBrowWiggleDuration = 0.25f;
    
    private float lastBlinkedElapsedTime;
    private float blinkedElapsedTime;

    private float lastEyeBrowWiggleElapsed;
    private float eyeBrowWiggleElapsed;

    public bool _eyeOpen = true;

    public bool eyeOpen { get { return _eyeOpen; } set { _eyeOpen = value; } }

    /// <summary>
    /// Set once in Start to a value in [0, 0.1). It lengthens both intervals and adds randomOffset
    /// * 0.1 to their timers each frame, so eyes started together drift out of step.
    /// </summary>
    private float randomOffset;

    void Start()
    {
        characterTransform = Melderel.SceneManager.GetPlayer().transform;
        randomOffset += UnityEngine.Random.value * 0.1f;
    }

    void LateUpdate()
    {
        if (characterTransform == null)
            return;

        if (_eyeOpen)
        { 
            float dt = Time.deltaTime;

            Vector2 diff = (Vector2)(characterTransform.position - eyeGraphics.position);
            float diffMag = diff.magnitude;

            Vector2 direction = Vector2.zero;
            // A zero distance leaves direction at zero instead of dividing by zero.
            if (diffMag != 0)
            {
                direction.x = diff.x / diffMag;
                direction.y = diff.y / diffMag;
            }

            // The pupil offset grows with distance up to areaRadius. With areaRadius 3,
            // pupilMoveRadius 0.25 and the player 1.5 away, it is 0.25 * 0.5 = 0.125 toward the
            // player; beyond 3 units it stays at 0.25.
            Vector2 pupilPosWithRadius = direction * pupilMoveRadius * Mathf.Clamp01(diffMag / areaRadius);

            pupilGraphics.localPosition = new Vector3(pupilPosWithRadius.x, pupilPosWithRadius.y, pupilGraphics.localPosition.z);

            ///
            /// Blinking
            /// 
            if (lastBlinkedElapsedTime < blinkInterval + randomOffset)
            {
                // Open phase, which runs until the timer reaches blinkInterval + randomOffset; the
                // next branch is the closed phase, lasting blinkDuration.
                blinkGraphics.gameObject.SetActive(false);

                eyeGraphics.gameObject.SetActive(true);
                pupilGraphics.gameObject.SetActive(true);

                lastBlinkedElapsedTime += dt + randomOffset * 0.1f;
            }
            else if (blinkedElapsedTime < blinkDuration)
            {
                blinkGraphics.gameObject.SetActive(true);

                eyeGraphics.gameObject.SetActive(false);
                pupilGraphics.gameObject.SetActive(false);

                blinkedElapsedTime += dt;
            }
            else
            {
                // Both timers restart here, and the eye shows open for this frame before the next
                // open phase begins.
                lastBlinkedElapsedTime = blinkedElapsedTime = 0;

                blinkGraphics.gameObject.SetActive(false);

                eyeGraphics.gameObject.SetActive(true);
                pupilGraphics.gameObject.SetActive(true);
            }

            ///
            /// EyeBrow wiggles
            /// 
            if (eyebrowGraphics != null)
            {
                if (lastEyeBrowWiggleElapsed < eyeBrowWiggleInterval + randomOffset)
                {
                    lastEyeBrowWiggleElapsed += dt + randomOffset * 0.1f;
                }
                else if (eyeBrowWiggleElapsed < eyeBrowWiggleDuration)
                {
                    eyeBrowWiggleElapsed += dt;
                    // The brow moves through one full sine period over the wiggle. At a quarter of
                    // eyeBrowWiggleDuration it sits eyeBrowWiggleScale above zero, and it ends
                    // near zero; x is pinned to 0.
                    eyebrowGraphics.localPosition = new Vector3(0, Mathf.Sin((eyeBrowWiggleElapsed / eyeBrowWiggleDuration) * Mathf.PI * 2f) * eyeBrowWiggleScale, eyebrowGraphics.localPosition.z);
                }
                else
                {
                    lastEyeBrowWiggleElapsed = 0;
                    eyeBrowWiggleElapsed = 0;
                }
            }
        }
        else
        {
            // Zeroing the timers here means that reopening starts a full open phase rather than
            // resuming mid-blink.
            lastBlinkedElapsedTime = blinkedElapsedTime = 0;
            lastEyeBrowWiggleElapsed = 0;
            eyeBrowWiggleElapsed = 0;

            blinkGraphics.gameObject.SetActive(true);

            eyeGraphics.gameObject.SetActive(false);
            pupilGraphics.gameObject.SetActive(false);
        }
    }

    public void Blink()
    {
        // Only randomOffset of the open phase is left, so while the eye is open the closed phase
        // follows shortly.
        lastBlinkedElapsedTime = blinkInterval;
        blinkedElapsedTime = 0;
    }
}
