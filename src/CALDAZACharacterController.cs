using UnityEngine;

/// <summary>
/// The player's 2D platformer controller. Its Rigidbody2D is kinematic: the controller moves the
/// body itself each physics step, with gravity, the walk its input asks for and the platform it
/// stands on, and stops it by raycasts against platformMask. The pivot is at the feet; the body's
/// BoxCollider2D gives the size the rays are cast from.
/// </summary>
public class CALDAZACharacterController : MonoBehaviour, ITeleportable
{
    public class CharacterCollisionState2D
    {
        public bool below;
        public bool left;
        public bool right;
        // Which of the three ground probes (left edge, centre, right edge) touch ground.
        public bool standindOnLeftSide;
        public bool standindOnRightSide;
        public bool standingOnCenter;
        // Seconds since the character last stood on ground, 0 while it does.
        public float ungroundedTime;
        // How long the last flight lasted, set on landing and cleared on take-off.
        public float wasUngroundedTime;
    }

    public CALDAZAAnimationController caldazaAnimationController;
    public CALDAZARenderer caldazaRenderer;
    public Rigidbody2D rigidBody2D;
    // The character's trigger collider, the one level triggers react to.
    public Collider2D trigger;

    public LayerMask platformMask;
    public LayerMask triggerMask;
    public float skinWidth = 0.02f;

    public float gravity = -25f;
    public float walkSpeed = 3f;
    public float groundAcceleration = 30f;
    public float airAcceleration = 15f;
    public float jumpHeight = 1.5f;

    // Off while something else (an animation) moves the character.
    public bool simulate = true;
    // Off while the character must not follow its input (barking, dying).
    public bool inputControled = true;
    // The character's own time scale, slowed while it dies.
    public float timeScale = 1f;

    [System.NonSerialized]
    public CharacterCollisionState2D collisionState = new CharacterCollisionState2D();
    [System.NonSerialized]
    public bool beingDestroyed;
    [System.NonSerialized]
    public bool jumped;
    [System.NonSerialized]
    public float lastRespawnTime;
    // The walk velocity the input gives, without falls, pushes and platforms.
    [System.NonSerialized]
    public Vector2 inputVelocity;
    // The last direction the input asked for; the character keeps facing it.
    [System.NonSerialized]
    public Vector2 rawInputDirection;

    protected BoxCollider2D _boxCollider;
    protected CALDAZAInput _input;
    protected CorePlatform _platform;
    // Velocity from gravity, jumps and forces.
    protected Vector2 _velocity;
    protected float _moveDirection;
    protected int _moveFrame = -10;

    public Vector2 position
    {
        get { return transform.position; }
    }

    public Vector2 velocity
    {
        get { return new Vector2(inputVelocity.x + _velocity.x, _velocity.y); }
    }

    void Awake()
    {
        Setup();
        Melderel.SceneManager.AddPlayer(this);
    }

    void OnDisable()
    {
        SetPlatform(null);
    }

    void OnDestroy()
    {
        // Set first, so SceneManager.RemovePlayer does not destroy this component a second time.
        beingDestroyed = true;
        SetPlatform(null);
        if (_input != null)
            _input.Deactivate();
        Melderel.SceneManager.RemovePlayer(this);
    }

    protected void Setup()
    {
        if (rigidBody2D == null)
            rigidBody2D = GetComponent<Rigidbody2D>();
        if (_boxCollider == null)
            _boxCollider = GetComponent<BoxCollider2D>();
        rigidBody2D.isKinematic = true;
    }

    /// <summary>
    /// Called once the character is made for a level: picks the input (a game pad when one is
    /// connected, otherwise touch), switches the other inputs off and activates it.
    /// </summary>
    public void InitCharacter()
    {
        Setup();
        if (caldazaRenderer != null)
            caldazaRenderer.Init();

        CALDAZAInput touch = GetComponent<CALDAZATouchInput>();
        CALDAZAInput gamePad = GetComponent<CALDAZAGamePadInput>();
        CALDAZAInput appleTV = GetComponent<CALDAZAAppleTVInput>();

        CALDAZAInput input = touch;
        if (gamePad != null && (input == null || PlayerInput.hasGamePad))
            input = gamePad;
        if (input == null)
            input = appleTV;

        if (touch != null) touch.enabled = touch == input;
        if (gamePad != null) gamePad.enabled = gamePad == input;
        if (appleTV != null) appleTV.enabled = appleTV == input;

        if (_input != null && _input != input)
            _input.Deactivate();

        _input = input;
        if (_input != null)
        {
            _input.characterController = this;
            _input.Activate();
        }
    }

    public T GetInput<T>() where T : CALDAZAInput
    {
        return GetComponent<T>();
    }

    /// <summary>
    /// Lets the player's input drive the character or not. Direct calls (cutscenes) still move it.
    /// </summary>
    public void EnablePlayerInput(bool enable)
    {
        if (_input != null)
            _input.moveable = enable;
    }

    /// <summary>
    /// Walks in direction (-1 left, 1 right). Inputs call it every frame the walk is held.
    /// </summary>
    public void MoveHorizontal(float direction)
    {
        _moveDirection = Mathf.Clamp(direction, -1f, 1f);
        _moveFrame = Time.frameCount;
        if (direction != 0)
            rawInputDirection = new Vector2(Mathf.Sign(direction), 0f);
    }

    /// <summary>
    /// The player's jump: only from the ground (or just after leaving it) and once until landing.
    /// </summary>
    public void Jump()
    {
        if (!inputControled || jumped)
            return;
        if (!collisionState.below && collisionState.ungroundedTime > 0.1f)
            return;

        Jump(1f);
    }

    /// <summary>
    /// Jumps at once, wherever the character is, power times as high as a normal jump.
    /// </summary>
    public void Jump(float power)
    {
        _velocity.y = Mathf.Sqrt(2f * jumpHeight * power * Mathf.Abs(gravity));
        jumped = true;
    }

    public void AddForce(Vector2 force)
    {
        _velocity += force;
    }

    public void ResetJump()
    {
        jumped = false;
    }

    public void ResetVelocity()
    {
        _velocity = Vector2.zero;
        inputVelocity = Vector2.zero;
        _moveDirection = 0;
    }

    public void ResetRotation()
    {
        rigidBody2D.rotation = 0;
    }

    public void RespawnTime()
    {
        lastRespawnTime = Time.realtimeSinceStartup;
    }

    public void DisableAllTriggers()
    {
        if (trigger != null)
            trigger.enabled = false;
    }

    public void EnableAllTriggers()
    {
        if (trigger != null)
            trigger.enabled = true;
    }

    /// <summary>
    /// Puts the character's feet at position at once; it leaves any platform and starts as if it
    /// had never been in the air.
    /// </summary>
    public void Teleport(Vector3 position)
    {
        SetPlatform(null);
        SetBodyPosition(position);
        collisionState.below = false;
        collisionState.ungroundedTime = 0;
        collisionState.wasUngroundedTime = 0;
    }

    // A platform teleported with its riders moves them along; they keep standing on it.
    internal void MoveWithPlatform(Vector2 delta)
    {
        SetBodyPosition(position + delta);
    }

    void FixedUpdate()
    {
        if (!simulate)
            return;

        float dt = Time.fixedDeltaTime * timeScale;
        var state = collisionState;
        bool wasGrounded = state.below;

        // Carried by the platform stood on during the last step, in unscaled time.
        Vector2 carry = Vector2.zero;
        if (_platform != null)
            carry = _platform.MoveCharacter(this, out _) * Time.fixedDeltaTime;

        // Walk: a MoveHorizontal call in the last frame keeps the character walking.
        float direction = (inputControled && Time.frameCount - _moveFrame <= 1) ? _moveDirection : 0f;
        float acceleration = wasGrounded ? groundAcceleration : airAcceleration;
        inputVelocity.x = Mathf.MoveTowards(inputVelocity.x, direction * walkSpeed, acceleration * dt);
        inputVelocity.y = 0;

        // Pushes fade out on the ground, gravity always pulls.
        if (wasGrounded)
            _velocity.x = Mathf.MoveTowards(_velocity.x, 0, groundAcceleration * dt);
        _velocity.y += gravity * dt;

        Vector2 delta = velocity * dt + carry;

        Vector2 size = _boxCollider.size;
        Vector2 offset = _boxCollider.offset;
        Vector3 scale = transform.localScale;
        Vector2 half = new Vector2(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y)) * 0.5f;
        Vector2 center = position + new Vector2(offset.x * scale.x, offset.y * scale.y);
        float bottom = center.y - half.y;

        // Walls: three rays sideways from the centre line, the lowest somewhat below the centre;
        // anything lower is a slope or step the ground probes climb.
        state.left = false;
        state.right = false;
        if (delta.x != 0)
        {
            float sign = Mathf.Sign(delta.x);
            float length = half.x + Mathf.Abs(delta.x) + skinWidth;
            for (int i = 0; i < 3; i++)
            {
                float y = Mathf.Lerp(center.y - half.y * 0.25f, center.y + half.y - skinWidth, i * 0.5f);
                RaycastHit2D hit = Cast(new Vector2(center.x, y), new Vector2(sign, 0), length, false);
                if (hit.collider == null)
                    continue;

                float free = Mathf.Max(0f, hit.distance - half.x - skinWidth);
                if (free < Mathf.Abs(delta.x))
                    delta.x = sign * free;
                if (sign > 0) state.right = true;
                else state.left = true;
            }
            if (state.left || state.right)
                _velocity.x = 0;
        }
        center.x += delta.x;

        bool grounded = false;
        Vector2 groundNormal = Vector2.up;
        CorePlatform groundPlatform = null;
        state.standindOnLeftSide = false;
        state.standingOnCenter = false;
        state.standindOnRightSide = false;

        if (_velocity.y <= 0)
        {
            // Ground: three probes down from the centre height, reaching this step's fall, or a
            // little further while standing so the character follows slopes and sinking platforms.
            float reach = half.y + Mathf.Max(0f, -delta.y) + (wasGrounded ? half.y * 0.5f : skinWidth);
            float groundY = 0;
            RaycastHit2D ground = new RaycastHit2D();
            for (int i = 0; i < 3; i++)
            {
                float x = Mathf.Lerp(center.x - half.x + skinWidth, center.x + half.x - skinWidth, i * 0.5f);
                RaycastHit2D hit = Cast(new Vector2(x, center.y), Vector2.down, reach, true);
                if (hit.collider == null)
                    continue;

                if (i == 0) state.standindOnLeftSide = true;
                if (i == 1) state.standingOnCenter = true;
                if (i == 2) state.standindOnRightSide = true;

                // The feet rest on the highest hit; the centre probe decides what is stood on,
                // else the highest hit does.
                if (ground.collider == null || hit.point.y > groundY)
                    groundY = hit.point.y;
                if (ground.collider == null || i == 1 || (!state.standingOnCenter && hit.point.y >= ground.point.y))
                    ground = hit;
            }

            if (ground.collider != null)
            {
                grounded = true;
                delta.y = groundY - bottom;
                groundNormal = ground.normal;
                if (ground.collider.attachedRigidbody != null)
                    groundPlatform = ground.collider.attachedRigidbody.GetComponent<CorePlatform>();
            }
        }
        else
        {
            // Ceilings stop a jump; one-way platforms (edges) are jumped through.
            RaycastHit2D hit = Cast(center, Vector2.up, half.y + delta.y + skinWidth, false);
            if (hit.collider != null)
            {
                delta.y = Mathf.Max(0f, hit.distance - half.y - skinWidth);
                _velocity.y = 0;
            }
        }

        SetBodyPosition(position + delta);

        // Lean with ground up to 45 degrees steep, upright in the air.
        float targetRotation = 0f;
        if (grounded && groundNormal.y >= 0.7f)
            targetRotation = Mathf.Atan2(groundNormal.y, groundNormal.x) * Mathf.Rad2Deg - 90f;
        float turn = Mathf.Clamp(Mathf.DeltaAngle(rigidBody2D.rotation, targetRotation), -360f * dt, 360f * dt);
        rigidBody2D.rotation = rigidBody2D.rotation + turn;

        state.below = grounded;
        if (grounded)
        {
            if (!wasGrounded)
            {
                state.wasUngroundedTime = state.ungroundedTime;
                jumped = false;
            }
            state.ungroundedTime = 0;

            // The platform hears of the landing while the fall speed is still known; it may
            // bounce the character off again.
            SetPlatform(groundPlatform);
            if (_velocity.y < 0)
                _velocity.y = 0;
        }
        else
        {
            if (wasGrounded)
                state.wasUngroundedTime = 0;
            state.ungroundedTime += dt;
            SetPlatform(null);
        }
    }

    // The nearest solid collider of platformMask along the ray, not the character's own ones.
    // Edge colliders are one-way platforms and only count when oneWay is set.
    protected RaycastHit2D Cast(Vector2 origin, Vector2 direction, float distance, bool oneWay)
    {
        RaycastHit2D nearest = new RaycastHit2D();
        RaycastHit2D[] hits = Physics2D.RaycastAll(origin, direction, distance, platformMask);
        for (int i = 0; i < hits.Length; i++)
        {
            Collider2D collider = hits[i].collider;
            if (collider == null || collider.isTrigger || !collider.enabled)
                continue;
            if (collider.attachedRigidbody != null && collider.attachedRigidbody == rigidBody2D)
                continue;
            if (!oneWay && collider is EdgeCollider2D)
                continue;
            if (nearest.collider == null || hits[i].distance < nearest.distance)
                nearest = hits[i];
        }
        return nearest;
    }

    protected void SetPlatform(CorePlatform platform)
    {
        if (platform == _platform)
            return;

        CorePlatform last = _platform;
        _platform = platform;
        if (last != null)
            last.RemoveCharacter(this);
        if (platform != null)
            platform.AddCharacter(this);
    }

    protected void SetBodyPosition(Vector2 newPosition)
    {
        transform.position = new Vector3(newPosition.x, newPosition.y, transform.position.z);
        if (rigidBody2D != null)
            rigidBody2D.position = newPosition;
    }
}
