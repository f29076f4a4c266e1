/*
 * Emits a burst of rate particles on frames where the transform has moved, at most once per
 * emitEvery seconds.
 */
using UnityEngine;

public class EmitParticlesOnMovement : MonoBehaviour
{
    public ParticleSystem pSystem;
    public int rate = 1;
    public float emitEvery = 0.1f;
    Vector3 lastPosition;
    float elapsed;
    Transform trs;

    void Awake()
    {
        trs = transform;
    }

    void OnEnable()
    {
        // Resetting here keeps movement that happened while disabled from counting as a move.
        lastPosition = trs.position;
        elapsed = 0.0f;
    }

    void Update()
    {
        elapsed += Time.deltaTime;

        Vector3 pos = trs.position;
        // Elapsed keeps growing while the transform is still, so the first moving frame after a
        // pause emits at once.
        if (lastPosition != pos && elapsed >= emitEvery)
        {
            pSystem.Emit(rate);
            elapsed = 0.0f;
        }
        lastPosition = pos;
    }

}
