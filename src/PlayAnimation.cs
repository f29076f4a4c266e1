/*
 * Starts clips on an Animator by clip name, immediately, after a delay or as a crossfade,
 * optionally choosing from animationClips at random. Awake can freeze the current state on its
 * first frame and then, with playOnAwake, calls PlayInit; OnEnable does likewise with
 * playOnEnable. PlayInit turns awakeOffset seconds into a normalized start offset for a delayed
 * play. Every play and crossfade sets target.speed first, and a null clip falls back to
 * animationClip.
 */
using System.Collections;
using UnityEngine;

public class PlayAnimation : MonoBehaviour
{
    public Animator target;
    public AnimationClip animationClip;

    public float speed = 1.0f;

    public float crossfadeDuration = 0.25f;
    public float crossfadeDelay = 0.25f;
    public AnimationClip[] animationClips;

    public bool resetOnAwake;
    public bool playOnAwake = true;
    public bool playOnEnable;

    public float awakeOffset;
    public bool awakeRandomOffset;
    public bool playRandom;
    public float playDelay;

    /// <summary>
    /// Example: awakeOffset 1 on a 4-second clip gives 0.25, or a random value up to 0.25 with
    /// awakeRandomOffset.
    /// </summary>
    protected void PlayInit()
    {
        float playNormalizedOffset = 0.0f;
        float animationLength = 1.0f;

        if (animationClip != null)
        {
            animationLength = animationClip.length;
        }

        if (animationLength != 0)
        {
            if (awakeRandomOffset == true)
            {
                playNormalizedOffset = (awakeOffset * Random.value) / animationLength;
            }
            else
            {
                playNormalizedOffset = awakeOffset / animationLength;
            }
        }
        else if (animationClip != null && awakeRandomOffset == true)
        {
            playNormalizedOffset = awakeOffset * Random.value;
        }

        // playRandom ignores the offset and starts a random clip from its beginning after
        // playDelay.
        if (playRandom)
        {
            PlayDelayedRandom();
        }
        else
        {
            PlayDelayed(animationClip, playNormalizedOffset);
        }
    }

    public void Awake()
    {
        if (resetOnAwake == true && target != null)
        {
            // Speed 0 at normalized time 0 holds the layer-0 state on its first frame until a play
            // call sets speed again.
            target.speed = 0;
            target.Play(target.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, 0.0f);
        }

        if (animationClip != null && playOnAwake == true)
        {
            PlayInit();
        }
    }

    public void OnEnable()
    {
        if (animationClip != null && playOnEnable == true)
        {
            PlayInit();
        }
    }

    public void Play(AnimationClip clip)
    {
        if (clip == null)
        {
            clip = animationClip;
        }

        target.speed = speed;
        // The clip's name must match a state name on the Animator's base layer.
        target.Play(clip.name, 0, 0.0f);
    }

    public void Play(AnimationClip clip, float normalizedOffset)
    {
        if (clip == null)
        {
            clip = animationClip;
        }

        target.speed = speed;
        target.Play(clip.name, 0, normalizedOffset);
    }

    public void PlayRandom()
    {
        Play(PickRandomClip());
    }

    public void PlayDelayed(AnimationClip clip)
    {
        StartCoroutine(PlayDelayedInternal(clip));
    }

    public void PlayDelayed(AnimationClip clip, float normalizedOffset)
    {
        StartCoroutine(PlayDelayedInternal(clip, normalizedOffset));
    }

    public void PlayDelayedRandom()
    {
        PlayDelayed(PickRandomClip());
    }

    public void Crossfade(AnimationClip clip = null)
    {
        if (clip == null)
        {
            clip = animationClip;
        }

        target.speed = speed;
        // Animator.CrossFade reads crossfadeDuration as a fraction of the state's length, not
        // seconds.
        target.CrossFade(clip.name, crossfadeDuration, 0, 0.0f);
    }

    public void Crossfade(AnimationClip clip, float normalizedOffset)
    {
        if (clip == null)
        {
            clip = animationClip;
        }

        target.speed = speed;
        target.CrossFade(clip.name, crossfadeDuration, 0, normalizedOffset);
    }

    public void CrossfadeRandom()
    {
        Crossfade(PickRandomClip());
    }

    public void CrossfadeDelayed(AnimationClip clip)
    {
        StartCoroutine(CrossfadeDelayedInternal(clip));
    }

    public void CrossfadeDelayedRandom()
    {
        CrossfadeDelayed(PickRandomClip());
    }

    private IEnumerator PlayDelayedInternal(AnimationClip clip)
    {
        yield return new WaitForSeconds(playDelay);
        Play(clip);
    }

    private IEnumerator PlayDelayedInternal(AnimationClip clip, float normalizedOffset)
    {
        yield return new WaitForSeconds(playDelay);
        Play(clip, normalizedOffset);
    }

    private IEnumerator CrossfadeDelayedInternal(AnimationClip clip)
    {
        yield return new WaitForSeconds(crossfadeDelay);
        Crossfade(clip);
    }

    private IEnumerator CrossfadeDelayedInternal(AnimationClip clip, float normalizedOffset)
    {
        yield return new WaitForSeconds(crossfadeDelay);
        Crossfade(clip, normalizedOffset);
    }

    /// <summary>
    /// time is normalized over the current state; Seek keeps the current speed while SeekAndStop
    /// freezes there.
    /// </summary>
    public void Seek(float time)
    {
        target.Play(target.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, time);
    }

    public void SeekAndStop(float time)
    {
        target.speed = 0f;
        target.Play(target.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, time);
    }

    protected AnimationClip PickRandomClip()
    {
        if (animationClips != null && animationClips.Length > 0)
        {
            // Rounding value × (n - 1) favours middle clips: with 3 clips the middle one is picked
            // about half the time and each end clip about a quarter.
            return animationClips[Mathf.RoundToInt(UnityEngine.Random.value * (animationClips.Length - 1))];
        }

        return animationClip;
    }
}
