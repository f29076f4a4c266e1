/*
 * Drives a list of moving platforms from one shared animation curve on each fixed step, with each
 * platform shifted in time by its own offset. Once per cycle, when a platform's phase within the
 * cycle passes playSoundOnTime, it plays that platform's stomp particles and a random sound and
 * invokes its hit-ground event. AnimatedPlatform holds the per-platform references and the
 * bookkeeping flags that the driver reads and rewrites on every step. Movement begins in Awake
 * unless startOnAwake is off, in which case ActivateMovement must be called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Events;

[System.Serializable]
public class AnimatedPlatform
{
    public MovingPlatform movingPlatform;
    public float timeOffset;

    public AudioPlayRandom audioPlayRandom;
    public ParticleSystem stompParticles;

    /// <summary>
    /// Set once the effect has fired in the current cycle, and cleared when the phase wraps back to
    /// the start.
    /// </summary>
    [HideInInspector]
    public bool audioPlayed;
    /// <summary>
    /// Holds the phase in [0, 1) from the previous step and is compared against the new phase to
    /// detect a wrap.
    /// </summary>
    [HideInInspector]
    public float lastAudioTime;
    
    [System.Serializable]
    public class TriggerEvent : UnityEvent {

    }

    [SerializeField]
    [FormerlySerializedAs("onPlatformHitGround")]
    protected TriggerEvent m_onPlatformHitGround = new TriggerEvent();
    public TriggerEvent onPlatformHitGround { get { return m_onPlatformHitGround; } set { m_onPlatformHitGround = value; } }
}

public class AnimatedPlatforms : MonoBehaviour
{
    bool activated = false;
    public AnimationCurve animationCurve;
    public List<AnimatedPlatform> animatedPlatforms = new List<AnimatedPlatform>();
    public float animationDuration = 2.0f;
    public bool startOnAwake = true;
    float elapsedTime;

    public float playSoundOnTime = 0.25f;

    void Awake()
    {
        // Percent grows without bound, so past the curve's last key the curve is mirrored back and
        // forth instead of holding its final value.
        animationCurve.postWrapMode = WrapMode.PingPong;
        if (startOnAwake)
        {
            ActivateMovement();
        }
    }
    
    void FixedUpdate()
    {
        if (activated)
        {
            elapsedTime += Time.fixedDeltaTime;

            for (int i = 0; i < animatedPlatforms.Count; i++)
            {
                if (animatedPlatforms[i].movingPlatform == null)
                    continue;

                // For example, elapsed 3, offset 0.5 and duration 2 give a percent of 1.75, so the
                // phase passed to Repeat is 0.75.
                float percent = (elapsedTime + animatedPlatforms[i].timeOffset) / animationDuration;

                // A phase lower than the previous one means the cycle wrapped, so the effect is
                // re-armed for the new cycle.
                if (Mathf.Repeat(percent, 1.0f) < animatedPlatforms[i].lastAudioTime)
                {
                    animatedPlatforms[i].audioPlayed = false;
                }

                animatedPlatforms[i].movingPlatform.SetProgress(animationCurve.Evaluate(percent));

                // Combined with audioPlayed, this fires at most once per cycle, on the first step
                // at or past the threshold.
                if (Mathf.Repeat(percent, 1.0f) >= playSoundOnTime && !animatedPlatforms[i].audioPlayed)
                {
                    if (animatedPlatforms[i].stompParticles != null)
                    {
                        animatedPlatforms[i].stompParticles.Play();
                    }
                    if (animatedPlatforms[i].audioPlayRandom != null)
                    {
                        animatedPlatforms[i].audioPlayRandom.PlayRandom();
                    }
                    animatedPlatforms[i].audioPlayed = true;
                    animatedPlatforms[i].onPlatformHitGround.Invoke();
                }

                animatedPlatforms[i].lastAudioTime = Mathf.Repeat(percent, 1.0f);
            }

            
        }
    }

    public void ActivateMovement()
    {
        activated = true;
    }
}
