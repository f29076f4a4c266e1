/*
 * A platform that bobs in place, rides a damped spring toward the bounceLevel transform, and
 * launches characters that enter it. Each launch uses the current jump power and then raises it,
 * up to maxJumpPower. Every physics step lowers it toward minJumpPower, so quick repeated bounces
 * climb while slow ones reset. A character's approach angle and speed set how far the spring is
 * pushed.
 */
using UnityEngine;
using System;
using UnityEngine.Events;
using UnityEngine.Serialization;

[SelectionBase]
public class BouncePlatform : CorePlatform {

    [Serializable]
    public class TriggerEvent : UnityEvent {
    }

    public bool floatingPlatform = true;
    [HeaderAttribute("BouncePlatform Settings")]
    public float bounceResistance = 1f;
    public float bounceElasticity = 0.9f;
    public Transform bounceLevel;
    [HeaderAttribute("Jump power")]
    public float minJumpPower = 1f;
    public float maxJumpPower = 3f;
    public float jumpInscreasePower = 1f;
    public float jumpDecreaseSpeed = 5f;
    private float jumpPower = 1f;

    public float maxIdleDecrease = -0.2f;
    public float bounceIdleSpeed = 1.5f;

    [FormerlySerializedAs("onJump")]
    [SerializeField]
    protected TriggerEvent m_onJump = new TriggerEvent();

    public TriggerEvent onJump {
        get { return m_onJump; }
        set { m_onJump = value; }
    }

    private Vector2 startBounceLevelPosition;
    private Vector2 targetIdlePosition;
    private float idleElapsedTime = 0f;

    private float bounceVelocity = 0f;
    private float bounceForce = 0;

    private float platformBouncePosition = 0f;

    protected override void OnEnable () {
        base.OnEnable();
        // The subscription is paired with the removal in OnDisable, so a disabled platform does
        // not launch characters.
        onCharacterEnter += OnCharacterEnter;
    }

    protected override void OnDisable () {
        base.OnDisable();
        onCharacterEnter -= OnCharacterEnter;
    }

    // Use this for initialization
    protected override void Awake () {
        base.Awake();

        startBounceLevelPosition = bounceLevel.position;
        targetIdlePosition = position + new Vector2(0f, maxIdleDecrease);

        // A random phase in 0..2π gives platforms different starting points in their bob.
        idleElapsedTime = UnityEngine.Random.value * Mathf.PI * 2f;
    }

    private void OnCharacterEnter (CALDAZACharacterController character) {
        if (character != null) {
            float dt = Time.fixedDeltaTime;

            float characterSpeed = character.velocity.magnitude;

            Vector2 characterDirection = Vector2.zero;
            
            if (characterSpeed != 0f) {
                characterDirection.x = character.velocity.x / characterSpeed;
                characterDirection.y = character.velocity.y / characterSpeed;
            }

            // Push is full speed when the character moves against or across the platform's up
            // direction, and zero when it moves straight along it. For example, dot -1 gives 1 -
            // (-1) = 2, which is clamped to 1.
            platformBouncePosition = Mathf.Clamp01(1f - Vector2.Dot(transform.up, characterDirection)) * characterSpeed;

            m_onJump.Invoke();

            character.Jump (jumpPower);
            // Power rises after the jump. With min 1, max 3 and increase 1, successive fast
            // bounces use 1, 2, 3, 3.
            jumpPower = Mathf.Clamp(jumpPower += jumpInscreasePower, minJumpPower, maxJumpPower);
        }
    }

    protected void FixedUpdate () {
        Vector2 idleVel = Vector3.zero;
        float dt = Time.fixedDeltaTime;
        

        idleElapsedTime += dt;

        if (floatingPlatform) {
            // The bob adds between 0 and dt per step; at phase 0, sin(1.5π) = -1, which gives 0.
            idleVel.y += (Mathf.Sin(Mathf.PI * 1.5f + idleElapsedTime * 2f) * 0.5f + 0.5f) * dt;
        }

        
        // A spring toward zero displacement with a constant drag term; velocity also loses 1%
        // every step.
        bounceForce = -bounceElasticity * platformBouncePosition - bounceResistance * dt;
        bounceVelocity += bounceForce * dt;
        bounceVelocity *= 0.99f;

        platformBouncePosition += bounceVelocity;
        idleVel.y += bounceVelocity;

        // Eases the height toward bounceLevel by a fraction dt*10 of the gap, which is 0.2 at a
        // 0.02 s step.
        idleVel.y = idleVel.y + Mathf.Lerp(0f, bounceLevel.position.y - position.y, dt * 10f);
        position += idleVel;

        // With a decrease speed of 5 and a 0.02 s step, power drops by 0.1 per step.
        jumpPower = Mathf.Clamp(jumpPower -= dt * jumpDecreaseSpeed, minJumpPower, maxJumpPower);

        base.FixedUpdate();
    }
}
