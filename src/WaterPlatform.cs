/*
 * Moves a platform floating on water in FixedUpdate, on top of CorePlatform. Three independent
 * modes add to one translation and one rotation each step. Floating adds an idle bob, a spring
 * bounce started when a character lands, and a pull toward the waterLevel transform. Decreasing
 * lowers waterLevel while characters stand on the platform and raises it otherwise, between two
 * limit transforms. Tilting turns the platform toward the side characters stand on and levels it
 * again after they leave.
 */
using UnityEngine;
using System;

[SelectionBaseAttribute]
public class WaterPlatform : CorePlatform
{
    public bool floatingPlatform = true;
    public bool tiltPlatform = true;
    public bool decreasingPlatform = true;

    [Header("FloatingPlatform Settings")]
    public float bounceResistance = 1f;
    public float bounceElasticity = 0.9f;
    public float maxIdleDecrease = -0.2f;
    public float floatingIdleSpeed = 1.5f;

    [Header("TiltPlatofm Settings")]
    public float maxTiltSpeed = 10f;
    public float characterTiltForce = 10f;
    public float tiltDecelerationrate = 0.135f;
    public Vector2 tiltRotationOffset = Vector2.zero;
    public bool limitMinAngle = true;
    public float minAngle = -25f;
    public bool limitMaxAngle = true;
    public float maxAngle = 25f;
    public float returnSpeed = 0.05f;
    private float delay = 0.6f;

    [Header("DecreasingPlatform Settings")]
    public float downSpeed = -1f;
    public float upSpeed = 1f;

    public Transform waterLevel;
    private Vector2 startWaterLevelPosition;
    private Vector2 targetIdlePosition;
    private float idleElapsedTime;
    public float tiltSpeed;
    private float lastStanding;
    public Transform topLimit;
    public Transform bottomLimit;
    private float decreasingPosition;
    private float bounceVelocity;
    private float bounceForce;
    private float platformBouncePosition;

    /// <summary>
    /// Subscribing on enable and unsubscribing on disable keeps a re-enabled platform from handling
    /// each landing twice.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        onCharacterEnter += OnCharacterEnter;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        onCharacterEnter -= OnCharacterEnter;
    }

    protected override void Awake()
    {
        base.Awake();
        startWaterLevelPosition = waterLevel.position;
        targetIdlePosition = position + new Vector2(0f, maxIdleDecrease);
        // A random phase between 0 and 2π for the idle bob.
        idleElapsedTime = UnityEngine.Random.value * Mathf.PI * 2f;
    }

    private void OnCharacterEnter(CALDAZACharacterController character)
    {
        if (character != null)
        {
            float characterSpeed = character.velocity.magnitude;

            Vector2 direction = Vector2.zero;

            if (characterSpeed != 0)
            {
                direction.x = character.velocity.x / characterSpeed;
                direction.y = character.velocity.y / characterSpeed;
            }

            // The bounce scales with landing speed and only shrinks for motion along the
            // platform's up direction. Falling straight onto a level platform gives a dot product
            // of -1, and the factor clamps to 1, so the bounce equals the speed. Moving straight
            // up gives 0, and zero speed leaves the direction at zero, which also gives 0.
            platformBouncePosition = Mathf.Clamp01(1f - Vector2.Dot(transform.up, direction)) * characterSpeed;
        }
    }

    protected void FixedUpdate()
    {
        Vector2 translation = Vector2.zero;
        if (floatingPlatform)
        {
            idleElapsedTime += Time.fixedDeltaTime;
            // The sine term runs from 0 to 1 and is 0 at phase 0, so the bob lifts the platform by
            // at most fixedDeltaTime per step.
            translation.y += (Mathf.Sin(idleElapsedTime * 2f + Mathf.PI * 1.5f) * 0.5f + 0.5f) * Time.fixedDeltaTime;
            // A damped spring: the force pulls the bounce offset back toward zero, and the
            // velocity loses 1% on every step.
            bounceForce = -bounceElasticity * platformBouncePosition - bounceResistance * Time.fixedDeltaTime;
            bounceVelocity += bounceForce * Time.fixedDeltaTime;
            bounceVelocity *= 0.99f;
            platformBouncePosition += bounceVelocity;
            translation.y += bounceVelocity;
            // Lerp closes a fixed share of the gap to the water level each step; with
            // fixedDeltaTime 0.02, that is a fifth.
            translation.y += Mathf.Lerp(0f, waterLevel.position.y - position.y, Time.fixedDeltaTime * 10f);
        }
        if (decreasingPlatform)
        {
            if (characters.Count > 0)
            {
                decreasingPosition = waterLevel.position.y + downSpeed * Time.fixedDeltaTime;
            }
            else
            {
                decreasingPosition = waterLevel.position.y + upSpeed * Time.fixedDeltaTime;
            }

            if (decreasingPosition < bottomLimit.position.y)
            {
                decreasingPosition = bottomLimit.position.y;
            }

            // The top limit is checked last, so it wins if the two limits cross.
            if (decreasingPosition > topLimit.position.y)
            {
                decreasingPosition = topLimit.position.y;
            }

            waterLevel.position = new Vector3(waterLevel.position.x, decreasingPosition, waterLevel.position.z);
        }
        position += translation;

        if (tiltPlatform)
        {
            Vector2 tiltPoint = _masterRigidBody.GetRelativePoint(tiltRotationOffset);
            float platformAngle = rotation;
            for (int i = 0; i < characters.Count; i++)
            {
                CALDAZACharacterController caldazaCharacter = characters[i];
                // A character within half a unit of the tilt point scales tiltSpeed down, and the
                // factor reaches 1 at 0.5 units. A character left of the point adds positive
                // speed; one on the right adds negative speed.
                float forceFactor = Mathf.Clamp01(Vector2.Distance(tiltPoint, caldazaCharacter.position) * 2f);
                if (caldazaCharacter.position.x < tiltPoint.x)
                {
                    tiltSpeed += characterTiltForce;
                }
                else
                {
                    tiltSpeed += -characterTiltForce;
                }
                tiltSpeed *= forceFactor;
            }
            // A returnSpeed of 0 keeps this branch running even with nobody on board, so the
            // platform never levels itself.
            if (characters.Count > 0 || returnSpeed == 0f)
            {
                // The speed decays by tiltDecelerationrate per second; with 0.135 and a 0.02 step,
                // it keeps about 0.96 of its value each step.
                tiltSpeed *= Mathf.Pow(tiltDecelerationrate, Time.fixedDeltaTime);
                tiltSpeed = Mathf.Clamp(tiltSpeed, -maxTiltSpeed, maxTiltSpeed);
                platformAngle += tiltSpeed * Time.fixedDeltaTime;
                lastStanding = Time.time;
            }
            else
            {
                // For delay seconds after the last character leaves, the tilt keeps coasting;
                // after that, each step moves the angle a returnSpeed share of the way to 0.
                if (Time.time - lastStanding < delay)
                {
                    tiltSpeed *= Mathf.Pow(tiltDecelerationrate, Time.fixedDeltaTime);
                    tiltSpeed = Mathf.Clamp(tiltSpeed, -maxTiltSpeed, maxTiltSpeed);
                    platformAngle += tiltSpeed * Time.fixedDeltaTime;
                }
                else
                {
                    platformAngle = Mathf.Lerp(platformAngle, 0f, returnSpeed);
                }
            }
            if (limitMinAngle)
            {
                platformAngle = Mathf.Max(platformAngle, minAngle);
            }
            if (limitMaxAngle)
            {
                platformAngle = Mathf.Min(platformAngle, maxAngle);
            }
            rotation = platformAngle;
        }
        base.FixedUpdate();
    }

}
