/*
 * Turns the character controller's per-frame physics state into Animator parameters, skeleton
 * facing, dust particles and one-shot idle or cinematic animations. Update reads collision and
 * velocity from characterController and updates the grounded, jumped and jumpDirection state. It
 * then calls the Resolve steps in a fixed order: orientation, walk, jump, idle, cinematic. Bark,
 * Die and Idle only set flags, targets or timestamps, and a Resolve step acts on them in a later
 * Update, firing triggers and clearing the flags. Velocity is compared as whole hundredths, so any
 * component below 0.005 in magnitude counts as standing still.
 */
using UnityEngine;

public class CALDAZAAnimationController : MonoBehaviour
{
    /// <summary>
    /// These are Animator parameter or state names, and each must match a parameter in the Animator
    /// Controller that this component drives.
    /// </summary>
    private const string horizontalSpeedKey = "horizontalSpeed";
    private const string verticalSpeedKey = "verticalSpeed";
    private const string standingOnEdgeLeftKey = "standingOnEdgeLeft";
    private const string standingOnEdgeRightKey = "standingOnEdgeRight";
    private const string blendTreeIdleKey = "blendTreeIdle";
    private const string blendTreeJumpKey = "blendTreeJump";
    private const string blendTreeWalkKey = "blendTreeWalk";
    private const string sitKey = "sit";
    private const string pissKey = "piss";
    private const string barkKey = "bark";
    private const string barkDoubleKey = "barkDouble";
    private const string howlKey = "howl";
    private const string sniffKey = "sniff";
    private const string cinematicKey = "cinematic";
    private const string sleepingKey = "sleeping";
    private const string drowningKey = "drowning";
    private const string dyingKey = "dying";
    private const string burrowingKey = "burrowing";
    private const string fallingKey = "falling";
    private const string backflipKey = "backflip";

    public Animator animator;
    public SkeletonAnimator skeletonAnimator;
    public ParticleSystem groundPuffParticles;
    public ParticleSystem walkPuffParticles;
    public CALDAZACharacterController characterController;

    public AudioPlayRandom normalDeathAudioSource;
    public AudioSource customDeathAudioSource;
    public AudioPlayRandom jumpAudioSource;
    public AudioPlayRandom edgeAudioSource;
    public AudioPlayRandom wakeUpAudioSource;
    public AudioPlayRandom howlAudioSource;
    public AudioPlayRandom sniffingAudioSource;
    public AudioPlayRandom talkAudioSource;
    public AudioSource pushAudioSource;

    public float idleAnimationDelay = 3f;
    /// <summary>
    /// This is the current idle behaviour. Change it through Idle so that lastIdleType and the
    /// per-type start time stay in step.
    /// </summary>
    public IDLE_TYPE idleType;
    protected IDLE_TYPE lastIdleType;

    private float lastSniffTime;
    private float lastSitTime;
    private float lastPissTime;
    private float lastHowlTime;
    private float lastBackfliplTime;

    public bool piss;
    public bool cinematic;
    public bool bark;
    public bool die;
    public bool sleep;

    public DEATH_TYPE deathType;
    public float jumpDirection;
    public Transform barkTarget;
    /// <summary>
    /// This feeds the blendTreeIdle float every frame. The shown code only ever sets it back to 0,
    /// whenever the character stops standing still or safe.
    /// </summary>
    protected float idleMood;
    /// <summary>
    /// Counts seconds spent grounded and motionless outside cinematics and cutscenes. At 4 a random
    /// idle is drawn, and every one-shot idle resets it to 0.
    /// </summary>
    [Range(0, 1)] private float standStillElapsed;

    private bool lastInputControlled;
    private bool grounded;
    private bool jumped;
    private Vector2 characterVelocity;
    /// <summary>
    /// Holds velocity times 100, rounded, so 0.004 becomes 0 and -0.123 becomes -12. The Resolve
    /// steps test these integers for exact zero.
    /// </summary>
    private int characterVelocityX;
    private int characterVelocityY;
    private static int wakeUpHash = Animator.StringToHash("wake up");
    private int barkHash;
    private bool lastGrounded;
    private float elapsedEmission;

    /// <summary>
    /// Sets the flags only. ResolveBark fires the trigger on the next Update and clears bark, but
    /// cinematic stays true, and no code in this class clears it. While it is true, walk, jump and
    /// idle logic are suppressed.
    /// </summary>
    public void Bark(Transform target)
    {
        bark = true;
        cinematic = true;
        barkTarget = target;
    }

    /// <summary>
    /// Like Bark, this leaves cinematic set. ResolveDeath fires one trigger chosen by type and then
    /// clears die.
    /// </summary>
    public void Die(DEATH_TYPE type)
    {
        die = true;
        cinematic = true;
        deathType = type;
    }

    public void Idle(IDLE_TYPE type)
    {
        // Repeating the current type is a no-op, so the stored time is when the type was entered.
        // For example, calling Idle(SIT) every frame keeps lastSitTime at the first call, and the
        // 8 s sit limit counts from there. DEFAULT stores no time.
        if (type == idleType) return;

        lastIdleType = idleType;
        idleType = type;

        switch (type)
        {
            case IDLE_TYPE.SNIFF:
                lastSniffTime = Time.time;
                break;

            case IDLE_TYPE.SIT:
                lastSitTime = Time.time;
                break;

            case IDLE_TYPE.BACKFLIP:
                lastBackfliplTime = Time.time;
                break;

            case IDLE_TYPE.HOWL:
                lastHowlTime = Time.time;
                break;

            case IDLE_TYPE.PISS:
                lastPissTime = Time.time;
                break;
        }
    }

    private void Awake()
    {
        // Cached so ResolveOrientation can compare it with the playing state's shortNameHash
        // without hashing every frame.
        barkHash = Animator.StringToHash(barkKey);
    }

    private void Update()
    {
        var state = characterController.collisionState;

        // Saved before grounded is refreshed from state.below, so that grounded != lastGrounded
        // marks the frame of landing or leaving the ground.
        lastGrounded = grounded;

        //jumping
        if (characterController.jumped == true && jumped == false)
        {
            // Rising edge of the controller's jumped flag. jumpDirection restarts at 0, and the
            // local jumped stays true until landing, even if the controller clears its own flag
            // sooner.
            jumpDirection = 0;
            jumped = true;
        }

        //aterrizo
        grounded = state.below;
        // Landing ends the jump and snaps the jump blend value back to 1.
        if (grounded != lastGrounded && grounded == true)
        {
            jumped = false;
            jumpDirection = 1;
        }

        // The condition is true on both landing and take-off frames, but only a frame after more
        // than 0.7 s ungrounded emits the ground puff. The object is switched off and on before
        // Play.
        if (grounded != lastGrounded && state.wasUngroundedTime > 0.7f)
        {
            groundPuffParticles.gameObject.SetActive(false);
            groundPuffParticles.gameObject.SetActive(true);
            groundPuffParticles.Play();
        }
        characterVelocity = characterController.velocity;
        characterVelocityX = Mathf.RoundToInt(characterController.velocity.x * 100);
        characterVelocityY = Mathf.RoundToInt(characterController.velocity.y * 100);

        // Eases the jump blend over the airborne time. In the first 0.3 s it moves toward 0 for a
        // vertical jump or 0.5 for a moving one, at rate deltaTime*10 (about a sixth of the gap
        // per frame at 60 fps). Until 0.5 s it drifts toward 1, and after that toward 1.5.
        // ResolveJump sends the value to blendTreeJump.
        if (jumped == true)
        {
            if (characterController.collisionState.ungroundedTime < 0.3f)
            {
                if (Mathf.Abs(characterVelocity.x) < 0.01f)
                    jumpDirection = Mathf.Lerp(jumpDirection, 0, Time.deltaTime * 10f);
                else
                    jumpDirection = Mathf.Lerp(jumpDirection, 0.5f, Time.deltaTime * 10f);
            }
            else if (characterController.collisionState.ungroundedTime < 0.5f)
            {
                jumpDirection = Mathf.Lerp(jumpDirection, 1, Time.deltaTime * 1f);
            }
            else
            {
                jumpDirection = Mathf.Lerp(jumpDirection, 1.5f, Time.deltaTime * 2f);
            }
        }
        else
        {
            // With no jump in progress the value is pinned at 1, so a fall that began without a
            // jump uses blend 1.
            jumpDirection = 1;
        }

        if (grounded == true)
        {
            //walk particles
            if (Mathf.Abs(characterVelocity.x) > 0.01f)
            {
                // Emits one walk puff roughly every 0.1 s while grounded and moving. The timer
                // keeps its value when movement stops, so the first puff after resuming can come
                // sooner.
                if (elapsedEmission < 0.1f)
                {
                    elapsedEmission += Time.deltaTime;
                }
                else
                {
                    walkPuffParticles.Emit(1);
                    elapsedEmission = 0;
                }
            }
        }

        // Every Resolve step reads the grounded, jumped and velocity fields updated above.
        ResolveOrientation();
        ResolveWalk();
        ResolveJump();
        ResolveIdle();
        ResolveCinematic();
    }

    private void ResolveWalk()
    {
        // When grounded and moving, horizontalSpeed gets the absolute hundredths; for example, a
        // velocity of -2.5 sends 250. The walk blend is 1 while touching a wall on either side and
        // 0 otherwise.
        if (grounded && cinematic == false && characterVelocityX != 0)
        {
            if (characterController.collisionState.left || characterController.collisionState.right)
                animator.SetFloat(blendTreeWalkKey, 1);
            else
                animator.SetFloat(blendTreeWalkKey, 0);

            animator.SetInteger(horizontalSpeedKey, Mathf.CeilToInt(Mathf.Abs(characterVelocityX)));
        }
        else
        {
            animator.SetInteger(horizontalSpeedKey, 0);
            animator.SetFloat(blendTreeJumpKey, 0);
        }
    }

    private void ResolveJump()
    {
        // verticalSpeed becomes 1 during a jump, or after more than 0.2 s ungrounded, so drops
        // shorter than that keep the grounded animations.
        if (cinematic == false)
        {
            if (jumped == true)
            {
                animator.SetInteger(verticalSpeedKey, 1);
                animator.SetFloat(blendTreeJumpKey, jumpDirection);
            }

            else if (!grounded && characterController.collisionState.ungroundedTime > 0.2f)
            {
                animator.SetInteger(verticalSpeedKey, 1);
                animator.SetFloat(blendTreeJumpKey, jumpDirection);
            }
            else
                animator.SetInteger(verticalSpeedKey, 0);
        }
        else
        {
            animator.SetInteger(verticalSpeedKey, 0);
        }
    }

    private void ResolveCinematic()
    {
        // Mirrors cinematic into the Animator every frame, then handles the bark, sleep and death
        // requests.
        if (cinematic == true)
            animator.SetBool(cinematicKey, true);
        else
            animator.SetBool(cinematicKey, false);

        ResolveBark();
        ResolveSleep();
        ResolveDeath();
    }

    private void ResolveIdle()
    {
        animator.SetFloat(blendTreeIdleKey, idleMood);

        // Any movement, airborne frame, cinematic or cutscene resets the stillness timer and mood
        // and forces DEFAULT. This in turn lets ResolveSit clear the sit bool on the same frame.
        if (grounded && cinematic == false && characterVelocityX == 0 && characterVelocityY == 0 && Cutscene.inCutscene == false)
            standStillElapsed += Time.deltaTime;
        else
        {
            standStillElapsed = 0;
            idleMood = 0;
            Idle(IDLE_TYPE.DEFAULT);
        }

        // Random idles start only when standingSafe holds, meaning all three ground contacts are
        // set. On a ledge the idle is forced back to DEFAULT.
        if (cinematic == false && standingSafe == true)
        {
            if (standStillElapsed >= 4)
            {
                if (idleType == IDLE_TYPE.DEFAULT)
                {
                    // Random.Range with ints excludes the upper bound, giving 0 to 3. SIT takes
                    // two of the four outcomes, so sit is 50%, sniff 25% and howl 25%. BACKFLIP is
                    // never drawn here.
                    int rng = Random.Range(0, 4);

                    switch (rng)
                    {
                        case 0:
                            Idle(IDLE_TYPE.SIT);
                            break;

                        case 1:
                            Idle(IDLE_TYPE.SIT);
                            break;

                        case 2:
                            Idle(IDLE_TYPE.SNIFF);
                            break;

                        case 3:
                            Idle(IDLE_TYPE.HOWL);
                            break;
                    }
                }
                else if (idleType == IDLE_TYPE.SIT)
                {
                    // A sit ends 8 s after it began. standStillElapsed is not reset here, so the
                    // next frame draws a new random idle straight away.
                    if (Time.time - lastSitTime > 8f)
                    {
                        Idle(IDLE_TYPE.DEFAULT);
                    }
                }
                else if (idleType == IDLE_TYPE.SNIFF)
                {
                    if (Time.time - lastSniffTime > 4f)
                    {
                        Idle(IDLE_TYPE.DEFAULT);
                    }
                }
                else if (idleType == IDLE_TYPE.HOWL)
                {
                    if (Time.time - lastHowlTime > 4f)
                    {
                        Idle(IDLE_TYPE.DEFAULT);
                    }
                }
            }

            // The external piss request is honoured only when it is safe and not cinematic.
            // Otherwise the flag stays set until ResolvePiss can consume it.
            if (piss)
            {
                Idle(IDLE_TYPE.PISS);
            }
        }
        else
        {
            Idle(IDLE_TYPE.DEFAULT);
            idleMood = 0;
        }

        // Each one-shot resolver below fires its trigger, returns to DEFAULT and zeroes
        // standStillElapsed, so another 4 s of stillness is needed before the next draw.
        ResolveBalance();
        ResolvePiss();
        ResolveSit();
        ResolveHowl();
        ResolveSniff();
        ResolveBackflip();
    }

    public void WakeUp()
    {
        // Plays the wake-up state directly by hash on the default layer, without going through
        // Animator transitions.
        animator.Play(wakeUpHash);
    }

    private void ResolveOrientation()
    {
        // Skipped while time is paused, so facing is left unchanged when timeScale is 0.
        if (Time.timeScale != 0)
        {
            var renderer = characterController.caldazaRenderer;
            var transform = renderer.transform;
            var scale = renderer.originalLocalScale;
            Vector2 dir = characterController.rawInputDirection;

            float facing = 0;

            // While the bark state plays on layer 0 and a target exists, the character faces the
            // target. Mathf.Sign returns 1 when both x values are equal.
            if (animator.GetCurrentAnimatorStateInfo(0).shortNameHash == barkHash && barkTarget != null)
            {
                facing = Mathf.Sign(barkTarget.position.x - characterController.transform.position.x);
            }
            else if (characterVelocityX == 0)
            {
                // When standing still, having support under only the left side gives 1 and only
                // the right side gives -1. Otherwise the raw input decides.
                if (characterController.collisionState.standindOnLeftSide == true && characterController.collisionState.standindOnRightSide == false)
                {
                    facing = 1;
                }
                else if (characterController.collisionState.standindOnLeftSide == false && characterController.collisionState.standindOnRightSide == true)
                {
                    facing = -1;
                }
                else
                {
                    facing = dir.x;
                }
                    
            }
            else
            {
                facing = dir.x;
            }

            // Only a negative facing flips the skeleton, so a zero input leaves it unflipped.
            skeletonAnimator.skeleton.FlipX = (facing < 0);
        }
    }

    private void ResolveBalance()
    {
        // Edge-balance bools are set only after more than 0.1 s of standing still, and only when
        // exactly one side has support. Every other case clears both bools.
        if (grounded && cinematic == false && characterVelocityX == 0 && characterVelocityY == 0 && standStillElapsed > 0.1f)
        {
            if (characterController.collisionState.standindOnLeftSide == true && characterController.collisionState.standindOnRightSide == false)
            {
                animator.SetBool(standingOnEdgeLeftKey, true);
                animator.SetBool(standingOnEdgeRightKey, false);
            }
            else if (characterController.collisionState.standindOnLeftSide == false && characterController.collisionState.standindOnRightSide == true)
            {
                animator.SetBool(standingOnEdgeLeftKey, false);
                animator.SetBool(standingOnEdgeRightKey, true);
            }
            else
            {
                animator.SetBool(standingOnEdgeLeftKey, false);
                animator.SetBool(standingOnEdgeRightKey, false);
            }
        }
        else
        {
            animator.SetBool(standingOnEdgeLeftKey, false);
            animator.SetBool(standingOnEdgeRightKey, false);
        }
    }

    protected bool standingSafe
    {
        get
        {
            // True only when the left, centre and right contacts all report ground.
            return characterController.collisionState.standindOnLeftSide && characterController.collisionState.standingOnCenter && characterController.collisionState.standindOnRightSide;
        }
    }

    private void ResolveSit()
    {
        // The sit bool stays true for as long as SIT lasts with the character still, and it clears
        // on the first frame of movement.
        if (grounded && cinematic == false && characterVelocityX == 0 && characterVelocityY == 0 && idleType == IDLE_TYPE.SIT)
        {
            animator.SetBool(sitKey, true);
        }
        else
        {
            animator.SetBool(sitKey, false);
        }
    }

    private void ResolveDeath()
    {
        if (die == true)
        {
            // Only DEFAULT and DROWN map to triggers. die is cleared for every type, so each Die
            // call fires at most one trigger.
            switch (deathType)
            {
                case DEATH_TYPE.DEFAULT:
                    animator.SetTrigger(dyingKey);
                    break;
                case DEATH_TYPE.DROWN:
                    animator.SetTrigger(drowningKey);
                    break;
            }

            die = false;
        }
    }

    private void ResolveBark()
    {
        if (bark == true)
        {
            animator.SetTrigger(barkKey);
            bark = false;
        }
    }

    private void ResolveSleep()
    {
        // Level-driven: the Animator follows the sleep field every frame.
        animator.SetBool(sleepingKey, sleep);
    }

    private void ResolvePiss()
    {
        // A one-shot: it fires once, returns to DEFAULT, restarts the stillness timer and consumes
        // the external piss request.
        if (grounded && cinematic == false && characterVelocityX == 0 && characterVelocityY == 0 && idleType == IDLE_TYPE.PISS)
        {
            animator.SetTrigger(pissKey);
            Idle(IDLE_TYPE.DEFAULT);
            standStillElapsed = 0;
            piss = false;
        }
    }

    private void ResolveHowl()
    {
        if (grounded && cinematic == false && characterVelocityX == 0 && characterVelocityY == 0 && idleType == IDLE_TYPE.HOWL)
        {
            animator.SetTrigger(howlKey);
            Idle(IDLE_TYPE.DEFAULT);
            standStillElapsed = 0;
        }
    }

    private void ResolveSniff()
    {
        if (grounded && cinematic == false && characterVelocityX == 0 && characterVelocityY == 0 && idleType == IDLE_TYPE.SNIFF)
        {
            animator.SetTrigger(sniffKey);
            Idle(IDLE_TYPE.DEFAULT);
            standStillElapsed = 0;
        }
    }

    private void ResolveBackflip()
    {
        // No code in this class selects BACKFLIP, so only an outside Idle(IDLE_TYPE.BACKFLIP) call
        // reaches this trigger.
        if (grounded && cinematic == false && characterVelocityX == 0 && characterVelocityY == 0 && idleType == IDLE_TYPE.BACKFLIP)
        {
            Debug.Log("Do A Backflip");
            animator.SetTrigger(backflipKey);
            Idle(IDLE_TYPE.DEFAULT);
            standStillElapsed = 0;
        }
    }
}
