using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the platforms characters stand on. Subclasses set position and rotation during
/// FixedUpdate and call base.FixedUpdate, which moves the body. Characters register while they
/// stand on it and ask MoveCharacter how the platform carries them.
/// </summary>
public class CorePlatform : MonoBehaviour, ITeleportable
{
    public delegate void CharacterDelegate(CALDAZACharacterController character);

    public event CharacterDelegate onCharacterEnter;
    public event CharacterDelegate onCharacterExit;

    // Characters are carried along only while this is set.
    public bool affectCharacters = true;
    // Set when physics moves the body (velocity, gravity) rather than the position property.
    public bool simulate = false;

    [System.NonSerialized]
    public List<CALDAZACharacterController> characters = new List<CALDAZACharacterController>();
    // The body's position (x, y) and rotation (z) when each character last asked MoveCharacter.
    Dictionary<CALDAZACharacterController, Vector3> _characterPoses = new Dictionary<CALDAZACharacterController, Vector3>();

    protected Rigidbody2D _masterRigidBody;

    // Where the platform is asked to go this step, applied by FixedUpdate.
    protected bool positionChanged;
    protected Vector2 _moveToPosition;
    protected bool rotationChanged;
    protected float _moveToRotation;
    // Rotation before the last step, so _moveToRotation - _lastRotation is the last step's turn.
    protected float _lastRotation;
    // [0] is the position after the last step, [1] the one before it.
    protected Vector2[] _positionBuffer = new Vector2[2];
    // Rotation after the last step.
    float _recordedRotation;

    public Rigidbody2D masterRigidBody
    {
        get
        {
            // Other scripts may read the body in their Awake before this platform's Awake ran.
            if (_masterRigidBody == null)
                _masterRigidBody = GetComponent<Rigidbody2D>();
            return _masterRigidBody;
        }
    }

    public bool occupied
    {
        get { return characters.Count > 0; }
    }

    public Vector2 position
    {
        get { return positionChanged ? _moveToPosition : bodyPosition; }
        set
        {
            _moveToPosition = value;
            positionChanged = true;
        }
    }

    public float rotation
    {
        get { return rotationChanged ? _moveToRotation : currentRotation; }
        set
        {
            _moveToRotation = value;
            rotationChanged = true;
        }
    }

    public Vector2 velocity
    {
        get { return masterRigidBody != null ? masterRigidBody.velocity : Vector2.zero; }
        set
        {
            if (masterRigidBody != null)
                masterRigidBody.velocity = value;
        }
    }

    protected Vector2 bodyPosition
    {
        get { return masterRigidBody != null ? masterRigidBody.position : (Vector2)transform.position; }
    }

    protected float bodyRotation
    {
        get { return masterRigidBody != null ? masterRigidBody.rotation : transform.eulerAngles.z; }
    }

    // The body's angle, unwrapped next to the last recorded one: a body may report -10 as 350.
    protected float currentRotation
    {
        get { return _recordedRotation + Mathf.DeltaAngle(_recordedRotation, bodyRotation); }
    }

    protected virtual void Awake()
    {
        _masterRigidBody = GetComponent<Rigidbody2D>();
        if (!positionChanged)
            _moveToPosition = bodyPosition;
        if (!rotationChanged)
            _moveToRotation = currentRotation;
        _lastRotation = _recordedRotation = _moveToRotation;
        _positionBuffer[0] = _positionBuffer[1] = bodyPosition;
    }

    protected virtual void OnEnable()
    {
        // A platform switched back on starts at rest, without carrying characters by the jump.
        _positionBuffer[0] = _positionBuffer[1] = bodyPosition;
        _lastRotation = _recordedRotation = currentRotation;
    }

    protected virtual void OnDisable()
    {
    }

    protected virtual void FixedUpdate()
    {
        Vector2 newPosition = position;
        float newRotation = rotation;

        if (positionChanged || rotationChanged)
            SetBody(newPosition, newRotation);

        _positionBuffer[1] = _positionBuffer[0];
        _positionBuffer[0] = newPosition;
        _lastRotation = _recordedRotation;
        _recordedRotation = newRotation;

        _moveToPosition = newPosition;
        _moveToRotation = newRotation;
        positionChanged = false;
        rotationChanged = false;
    }

    /// <summary>
    /// The velocity (units per second) that carries a character standing on the platform along for
    /// one step: the body's own movement plus its turn around its position; controllerAngle is the
    /// turn in degrees per second.
    /// </summary>
    public virtual Vector2 MoveCharacter(CALDAZACharacterController controller, out float controllerAngle)
    {
        controllerAngle = 0;

        float dt = Time.fixedDeltaTime;
        if (!gameObject.activeInHierarchy || affectCharacters == false || dt == 0) return Vector2.zero;

        // How the point under the character moved since it last asked, so the order in which
        // platforms and characters step does not matter.
        Vector2 current = bodyPosition;
        float currentAngle = currentRotation;
        Vector3 last;
        if (!_characterPoses.TryGetValue(controller, out last))
            last = new Vector3(current.x, current.y, currentAngle);
        _characterPoses[controller] = new Vector3(current.x, current.y, currentAngle);

        float angle = Mathf.DeltaAngle(last.z, currentAngle);
        Vector2 arm = controller.position - new Vector2(last.x, last.y);
        Vector2 turned = Quaternion.Euler(0, 0, angle) * arm;
        Vector2 move = current + turned - controller.position;

        controllerAngle = angle / dt;
        return move / dt;
    }

    public void Teleport(Vector3 position)
    {
        Teleport(position, true);
    }

    /// <summary>
    /// Puts the platform at once at position, without carrying anyone by the jump. With
    /// teleportChildren the characters standing on it are moved the same way and keep standing.
    /// </summary>
    public void Teleport(Vector3 position, bool teleportChildren)
    {
        Vector2 from = bodyPosition;
        Vector2 to = position;
        float r = rotation;

        SetBody(to, r);
        _moveToPosition = to;
        _moveToRotation = r;
        positionChanged = false;
        rotationChanged = false;
        _positionBuffer[0] = _positionBuffer[1] = to;
        _lastRotation = _recordedRotation = r;

        Vector2 delta = to - from;
        for (int i = 0; i < characters.Count; i++)
        {
            // No one is carried by the jump itself; with teleportChildren they jump along.
            _characterPoses[characters[i]] = new Vector3(to.x, to.y, r);
            if (teleportChildren && characters[i] != null)
                characters[i].MoveWithPlatform(delta);
        }
    }

    internal void AddCharacter(CALDAZACharacterController character)
    {
        if (characters.Contains(character))
            return;

        characters.Add(character);
        Vector2 current = bodyPosition;
        _characterPoses[character] = new Vector3(current.x, current.y, currentRotation);
        if (onCharacterEnter != null)
            onCharacterEnter(character);
    }

    internal void RemoveCharacter(CALDAZACharacterController character)
    {
        _characterPoses.Remove(character);
        if (!characters.Remove(character))
            return;

        if (onCharacterExit != null)
            onCharacterExit(character);
    }

    protected void SetBody(Vector2 newPosition, float newRotation)
    {
        transform.position = new Vector3(newPosition.x, newPosition.y, transform.position.z);
        transform.rotation = Quaternion.Euler(0, 0, newRotation);
        if (masterRigidBody != null)
        {
            masterRigidBody.position = newPosition;
            masterRigidBody.rotation = newRotation;
        }
    }
}
