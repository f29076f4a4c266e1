/*
 * Controls a list of particle systems as one group: playback speed, emission on and off, start
 * lifetime scaled by a percent, and speed interpolated between a minimum and a maximum. Awake
 * applies playbackSpeed and, if deactivateOnAwake is set, turns emission off. It then records each
 * system's starting lifetime, and SetLifeTimePercent reads those values back by index.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticlesController : MonoBehaviour {

    public bool deactivateOnAwake;
    public float playbackSpeed = 1;
    public List<ParticleSystem> particleSystems = new List<ParticleSystem>();
    public float minPlaybackSpeed = 1;
    public float maxPlaybackSpeed = 1;
    protected List<float> defaultLifeTime;

    void Awake()
    {
        defaultLifeTime = new List<float>(particleSystems.Count);

        SetSpeed(playbackSpeed);

        if (deactivateOnAwake)
        {
            Deactivate();
        }

        for (int i = 0; i < particleSystems.Count; i++)
        {
            // A null system records 0 so the indices stay aligned with particleSystems.
            defaultLifeTime.Add(particleSystems[i] != null ? particleSystems[i].startLifetime : 0f);
        }
    }

    public void SetSpeed(float speed)
    {
        playbackSpeed = speed;
        for (int i = 0; i < particleSystems.Count; i++)
        {
            if (particleSystems[i] == null)
                continue;

            particleSystems[i].playbackSpeed = playbackSpeed;
        }
    }

    public void Activate()
    {
        for (int i = 0; i < particleSystems.Count; i++)
        {
            if (particleSystems[i] == null)
                continue;

            particleSystems[i].enableEmission = true;
        }
    }

    public void Deactivate()
    {
        for (int i = 0; i < particleSystems.Count; i++)
        {
            if (particleSystems[i] == null)
                continue;

            particleSystems[i].enableEmission = false;
        }
    }

    public void SetLifeTimePercent(float percent)
    {
        for (int i = 0; i < particleSystems.Count; i++)
        {
            if (particleSystems[i] == null)
                continue;

            // Lerp clamps the percent to [0, 1]. A percent of 0 gives a lifetime of 1 and a
            // percent of 1 gives the default; for example, a default of 3 at 0.5 gives 2.
            particleSystems[i].startLifetime = Mathf.Lerp(1.0f, defaultLifeTime[i], percent);
        }
    }

    public void SetSpeedPercent(float percent)
    {
        for (int i = 0; i < particleSystems.Count; i++)
        {
            if (particleSystems[i] == null)
                continue;

            // Every system gets the same speed, and Lerp clamps the percent to [0, 1].
            particleSystems[i].playbackSpeed = Mathf.Lerp(minPlaybackSpeed, maxPlaybackSpeed, percent);
        }
    }
}
