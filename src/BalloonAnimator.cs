/*
 * Simulates a balloon tied to a ground handle by a springy rope, and raises events when it
 * inflates, deflates or pops. FixedUpdate works out the balloon and rope-midpoint velocities.
 * Update eases the midpoint handle toward the point the simulation chose and scales the graphic
 * from the inflation curve. The interactable and collide properties keep the colliders and the
 * kinematic flag in step.
 */
using UnityEngine;
using System.Linq;
using System;
using UnityEngine.UI;
using SVGImporter;
using UnityEngine.Serialization;
using UnityEngine.Events;

/// <summary>
/// Manages the behaviour and animations of the balloon. Depends on animator and Inflation.
/// </summary>
public class BalloonAnimator : MonoBehaviour
{
    [Serializable]
    public class BalloonEvent : UnityEvent<BalloonAnimator>
    {

    }

    public Animator animator;

    [Range(0, 1)]
    public float inflation = 1;

    public AnimationCurve inflationCurve = AnimationCurve.Linear(0, 0, 1, 1);

    public VrSVGRenderer balloonGraphics;

    public AnimatedRopeHandle ground;
    public AnimatedRopeHandle midPoint;
    public AnimatedRope rope;
    public float ropeLength = 2f;
    public float ropeSpring = 1f;
    public float ropeWeight = 1f;

    public Rigidbody2D balloon;

    float destinationInflation;


    public float dampening = 0.9f;
    public float gravity = 1f;

    Vector2 balloonVelocity;
    Vector2 ropeVelocity;
    /// <summary>
    /// Simulate writes this and Update reads it, easing the midpoint handle toward it rather than
    /// snapping.
    /// </summary>
    Vector2 midPointDestionation;

    /// <summary>
    /// Captured in Awake, so inflation always scales relative to the authored size.
    /// </summary>
    Vector3 balloonOriginalScale;

    public CircleCollider2D balloonCollider;
    public CircleCollider2D tapCollider;

    [SerializeField]
    protected bool _interactable = true;
    [SerializeField]
    protected bool _collide = true;

    [FormerlySerializedAs("OnInflate")]
    [SerializeField]
    protected BalloonEvent m_OnInflate = new BalloonEvent();
    [FormerlySerializedAs("OnDeflate")]
    [SerializeField]
    protected BalloonEvent m_OnDeflate = new BalloonEvent();
    [FormerlySerializedAs("OnPop")]
    [SerializeField]
    protected BalloonEvent m_onPop = new BalloonEvent();

    public bool interactable
    {
        get { return _interactable; }
        set
        {
            if (_interactable != value)
            {
                _interactable = value;
                tapCollider.enabled = value;                
            }
        }
    }
    public bool collide
    {
        get { return _collide; }
        set
        {
            if (_collide != value)
            {
                _collide = value;
                balloonCollider.enabled = value;
                // With collision off the balloon goes kinematic, but MovePosition in Simulate
                // still moves it.
                balloon.isKinematic = !value;
            }
        }
    }

    public BalloonEvent OnInflate
    {
        get { return m_OnInflate; }
        set { m_OnInflate = value; }
    }

    public BalloonEvent OnDeflate
    {
        get { return m_OnDeflate; }
        set { m_OnDeflate = value; }
    }

    public BalloonEvent onPop
    {
        get { return m_onPop; }
        set { m_onPop = value; }
    }

    /// <summary>
    /// Applies the serialized flags directly, because the property setters do nothing when the
    /// value is unchanged.
    /// </summary>
    void Awake()
    {
        balloonOriginalScale = balloonGraphics.transform.localScale;

        tapCollider.enabled = _interactable;
        balloonCollider.enabled = _collide;

        balloon.isKinematic = !_collide;
    }

    void OnEnable()
    {
        balloonVelocity = Vector2.zero;
        ropeVelocity = Vector2.zero;

        // Clearing velocities and placing the midpoint halfway between balloon and ground keeps a
        // re-enabled balloon from carrying over old motion.
        destinationInflation = inflationCurve.Evaluate(inflation);

        midPointDestionation = Vector2.Lerp(balloon.position, ground.transform.position, 0.5f); // The midpoint's destination.

        midPoint.transform.position = new Vector3(midPointDestionation.x, midPointDestionation.y, transform.position.z); // This should only be done once.
    }

    //Call from tapCollider
    public void OnTapCollider()
    {
        m_onPop.Invoke(this);

        animator.SetTrigger("Pop");
    }

    public void OnStateEnterInflate()
    {
        m_OnInflate.Invoke(this);
    }

    public void OnStateEnterDeflate()
    {
        m_OnDeflate.Invoke(this);
    }

    void FixedUpdate()
    {
        Simulate();
    }

    /// <summary>
    /// Updates the rope simulation.
    /// </summary>
    void Simulate()
    {
        Vector2 position = balloon.position;

        Vector2 midPointPosition = midPoint.transform.position;
        Vector2 groundPosition = ground.transform.position;

        Vector2 direction = position - groundPosition;

        Vector2 normal = Vector2.zero;

        float distance = direction.magnitude;
        // A zero distance leaves the normal at zero instead of dividing by zero.
        if (distance != 0f)
        {
            normal.x = direction.x / distance;
            normal.y = direction.y / distance;
        }

        // Rope length shrinks with inflation, and only the excess beyond it pulls back. For
        // example, ropeLength 2 and inflation 0.5 give a slack length of 1, so distance 1.5 gives
        // stretch 0.5 and distance 0.8 gives 0.
        float stretch = Mathf.Clamp(distance - (ropeLength * inflation), 0f, float.PositiveInfinity);

        // Update Balloon
        balloonVelocity += -Physics2D.gravity * gravity * 0.01f;
        balloonVelocity += -normal * stretch * ropeSpring; // Limits distance to ground.
        // A dampening below 1 bleeds off speed; at 0.9 about a tenth is lost each fixed step.
        balloonVelocity *= dampening;

        // Update Rope
        ropeVelocity += (Vector2.Lerp(position, groundPosition, 0.5f) - midPointPosition) * ropeSpring;
        ropeVelocity *= dampening;

        balloon.MovePosition(position + balloonVelocity * Time.fixedDeltaTime);

        // The balloon moves by its integrated velocity, while the midpoint only gets a
        // destination, which Update eases toward.
        midPointDestionation = midPointPosition + ropeVelocity * Time.fixedDeltaTime;
    }

    void Update()
    {
        destinationInflation = inflationCurve.Evaluate(inflation); // Evaluate destination on inflation curve.

        // Recomputed from the original scale every frame, so the scaling never compounds.
        balloonGraphics.transform.localScale = balloonOriginalScale * destinationInflation;
        Vector3 midPointPosition = midPoint.transform.position;

        // Covers about 10*deltaTime of the gap per frame and pins z to this object's depth.
        midPoint.transform.position = Vector3.Lerp(midPointPosition, new Vector3(midPointDestionation.x, midPointDestionation.y, transform.position.z), Time.deltaTime * 10f);

    }

}
