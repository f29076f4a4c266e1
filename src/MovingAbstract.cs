/*
 * Base for components that move something along a BezierSplineComponent through a spline iterator,
 * exposing activation state and UnityEvents. Awake builds the iterator in the spline's transform
 * space, records the starting speed and optionally activates. Subclasses advance the iterator and
 * call MovementRepeated or MovementFinished, which raise the matching events. The
 * FormerlySerializedAs attributes let event bindings serialized under the listed names load into
 * the m_ fields.
 */
using UnityEngine;
using UnityEngine.Serialization;

public abstract class MovingAbstract : MonoBehaviour
{
    public BezierSplineComponent spline;

    public float delay;

    public float speed = 1;

    /// <summary>
    /// Stays null until Awake runs. MovingObject.SetProgress checks for that to initialise lazily.
    /// </summary>
    public BaseSpline.SplineIterator m_iter;


    public bool moveOnAwake;

    public bool restartOnEnable;
    public float startPercentOffset = 0;

    protected bool moveToStart;


    /// <summary>
    /// Holds a copy of speed taken in Awake. This class does not read it again.
    /// </summary>
    protected float defaultSpeed;
    /// <summary>
    /// The last offset percent seen. Subclasses compare new values against it to detect a wrap.
    /// </summary>
    protected float prevperct;



    /// <summary>
    /// Writing this field directly changes the state without raising onActivateMovement or
    /// onDeactivateMovement.
    /// </summary>
    public bool _movementActivated;

    public bool movementActivated
    {
        get
        {
            return _movementActivated;
        }
    }

    [System.Serializable]
    public class ProgressTrigger : UnityEngine.Events.UnityEvent<float> { }

    [System.Serializable]
    public class TriggerEvent : UnityEngine.Events.UnityEvent { }

    [SerializeField, FormerlySerializedAs("onMovementRepeated")]
    protected TriggerEvent m_onMovementRepeated = new TriggerEvent();
    public TriggerEvent onMovementRepeated { get { return m_onMovementRepeated; } set { m_onMovementRepeated = value; } }


    [FormerlySerializedAs("onProgressUpdate"), SerializeField]
    protected ProgressTrigger m_onProgressUpdate = new ProgressTrigger();
    public ProgressTrigger onProgressUpdate { get { return m_onProgressUpdate; } set { m_onProgressUpdate = value; } }

    [SerializeField, FormerlySerializedAs("onMovementFinished")]
    protected TriggerEvent m_onMovementFinished = new TriggerEvent();
    public TriggerEvent onMovementFinished { get { return m_onMovementFinished; } set { m_onMovementFinished = value; } }


    [SerializeField, FormerlySerializedAs("onActivateMovement")]
    protected TriggerEvent m_onActivateMovement = new TriggerEvent();
    public TriggerEvent onActivateMovement { get { return m_onActivateMovement; } set { m_onActivateMovement = value; } }

    [FormerlySerializedAs("onDeactivateMovement"), SerializeField]
    protected TriggerEvent m_onDeactivateMovement = new TriggerEvent();
    public TriggerEvent onDeactivateMovement { get { return m_onDeactivateMovement; } set { m_onDeactivateMovement = value; } }


    // Use this for initialization
    protected virtual void Awake()
    {
        // spline must be assigned before Awake. The iterator is created before ActivateMovement,
        // so activation listeners can already use it.
        m_iter = spline.Spline.GetIterator();
        m_iter.SetTransform(spline.transform);

        defaultSpeed = speed;

        if (moveOnAwake)
        {
            ActivateMovement();
        }

    }

    protected virtual void OnEnable()
    {
        if (restartOnEnable)
            MovementRestart();
    }

    public virtual void MovementRepeated()
    {

        m_onMovementRepeated.Invoke();

    }

    public virtual void MovementFinished()
    {


        m_onMovementFinished.Invoke();

    }

    public virtual void MovementRestart()
    {



    }




    public virtual void MoveToStart(float time)
    {


    }


    public virtual void ActivateMovement()
	{

        // The flag is set before the event, so listeners see movementActivated as true.
        _movementActivated = true;

        m_onActivateMovement.Invoke();

    }



    public virtual void DeactivateMovement()
	{
     
        _movementActivated = false;

        m_onDeactivateMovement.Invoke();
    }

    /// <summary>
    /// Flips between the two states through the public methods, so the matching event is raised
    /// either way.
    /// </summary>
    public virtual void ToogleMovement()
    {

        if(_movementActivated)
        {
            DeactivateMovement();
        }
        else
        {
            ActivateMovement();
        }

    }


    public abstract void SetProgress(float progress);


}
