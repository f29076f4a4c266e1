using System;
using UnityEngine;
using UnityEngine.Serialization;


/// <summary>
/// Base for timed rotators. Subclasses define how an angle or a progress value is applied, and this
/// class keeps the wrap rules and the events.
/// </summary>
public abstract class RotatingAbstract: MonoBehaviour
{
    /// <summary>
    /// Speed of automatic rotation.
    /// </summary>
    [Tooltip("Speed of automatic rotation.")]
    public float speed;

    /// <summary>
    /// If checked, target will start rotating by speed on awake.
    /// </summary>
    [Tooltip("If checked, target will start rotating by speed on awake.")]
    public bool rotateOnAwake;

    /// <summary>
    /// Wrap mode available only when using rotation by speed.
    /// </summary>
    [Tooltip("Wrap mode available only when using rotation by speed.")]
    public WrapModes wrapMode;

    /// <summary>
    /// The current rotation angle.
    /// </summary>
    public float _rotation;

    /// <summary>
    /// Limits min angle of <seealso cref="targetPlatform"/>.
    /// </summary>
    public bool limitMinAngle;

    /// <summary>
    /// Minimal angle of <seealso cref="targetPlatform"/>.
    /// </summary>
    public float minAngle;

    /// <summary>
    /// Limits max angle of <seealso cref="targetPlatform"/>.
    /// </summary>
    public bool limitMaxAngle;

    /// <summary>
    /// Maximal angle of <seealso cref="targetPlatform"/>.
    /// </summary>
    public float maxAngle;

    protected bool _rotatingActivated = false;

    public bool rotatingActivated {
        get { return _rotatingActivated;}
    }
    
    // event-triggering values

    /// <summary>
    /// Occurs when [on movement repeated].
    /// </summary>
    [FormerlySerializedAs("onMovementRepeated")]
    [SerializeField]
    protected TriggerEvent m_onMovementRepeated = new TriggerEvent();
	/// <summary>
	/// Occurs when [on progress update].
	/// <param>float value - current rotation progress (0f - 1f)</param>
	/// </summary>
	[FormerlySerializedAs("onProgressUpdate")]
    [SerializeField]
    protected ProgressTrigger m_onProgressUpdate = new ProgressTrigger();
    /// <summary>
    /// Occurs when [on movement finished].
    /// </summary>
    [SerializeField]
	[FormerlySerializedAs("onMovementFinished")]
    protected TriggerEvent m_onMovementFinished = new TriggerEvent();

    /// <summary>
    /// Occurs when [on activate movement].
    /// </summary>
    [SerializeField]
	[FormerlySerializedAs("onActivateMovement")]
    protected TriggerEvent m_onActivateMovement = new TriggerEvent();
    /// <summary>
    /// Occurs when [on deactivate movement].
    /// </summary>
    [FormerlySerializedAs("onDeactivateMovement")]
    [SerializeField]
    protected TriggerEvent m_onDeactivateMovement = new TriggerEvent();

    [Serializable]
    public class TriggerEvent : UnityEngine.Events.UnityEvent
    {}

    [Serializable]
    public class ProgressTrigger : UnityEngine.Events.UnityEvent<float>
    {}

    /// <summary>
    /// Type of movement.
    /// </summary>
    public enum WrapModes {once, repeat,  pingPong};

    /// <summary>
    /// Occurs when [on movement repeated].
    /// </summary>
    public TriggerEvent onMovementRepeated
    {
        get
        {
            return m_onMovementRepeated;
        }
        set
        {
            m_onMovementRepeated = value;
        }
    }

    /// <summary>
    /// Occurs when [on progress update].
    /// </summary>
    public ProgressTrigger onProgressUpdate
    {
        get
        {
            return m_onProgressUpdate;
        }
        set
        {
            m_onProgressUpdate = value;
        }
    }

    /// <summary>
    /// Occurs when [on movement finished].
    /// </summary>
    public TriggerEvent onMovementFinished
    {
        get
        {
            return m_onMovementFinished;
        }
        set
        {
            m_onMovementFinished = value;
        }
    }

    /// <summary>
    /// Occurs when [on activate movement].
    /// </summary>
    public TriggerEvent onActivateMovement
    {
        get
        {
            return m_onActivateMovement;
        }
        set
        {
            m_onActivateMovement = value;
        }
    }

    /// <summary>
    /// Occurs when [on deactivate movement].
    /// </summary>
    public TriggerEvent onDeactivateMovement
    {
        get
        {
            return m_onDeactivateMovement;
        }
        set
        {
            m_onDeactivateMovement = value;
        }
    }
    
    /// <summary>
    /// Either 1 or -1; only the pingPong wrap changes it.
    /// </summary>
    protected int direction = 1;

	public abstract void SetProgress(float progress);
	public abstract void SetInverseProgress(float progress);
	public abstract void SetAngle(float angle);

    public virtual void Awake(){
	
        if (rotateOnAwake){
            ActivateRotation();
        }
    }

    public virtual void SetMinAngle(float angle) {
        minAngle = angle;
    }

    public virtual void SetMaxAngle(float angle)
    {
        maxAngle = angle;
    }

    //-------------------------------------------------------------------------------------
    public float WrapRotation(float angle){
    
        switch(wrapMode){

            case WrapModes.once:
                if (limitMinAngle && angle < minAngle){
                   angle = minAngle;
                   // This runs on every call while the angle stays past the limit, so
                   // onMovementFinished keeps firing each step until rotation is deactivated.
                   RotationFinished();
                }

                if (limitMaxAngle && angle > maxAngle){
                   angle = maxAngle;
                   RotationFinished();
                }

                break;

            case WrapModes.repeat:
                if (limitMinAngle && angle < minAngle){
                    // Wraps to the opposite limit, so rotating below the min continues from the
                    // max.
                    angle = maxAngle;
                    RotationRepeated();
                }
                
                if (limitMaxAngle && angle > maxAngle){
                    angle = minAngle;
                    RotationRepeated();
                }
                break;

            case WrapModes.pingPong:

                if (limitMinAngle && angle < minAngle){
                    angle = minAngle;
                    // The angle is clamped here and the next step moves back the other way.
                    direction = -direction;
                }

                if (limitMaxAngle && angle > maxAngle){
                    angle = maxAngle;
                    direction = -direction;
                }

                break;
        }
        return angle;
    }

    public virtual void RotationRepeated(){
        m_onMovementRepeated.Invoke();
    }
    
    public virtual void RotationFinished(){
        m_onMovementFinished.Invoke();
    }
    
    public virtual void ActivateRotation(){
        _rotatingActivated = true;
        m_onActivateMovement.Invoke();
	}

	public virtual void DeactivateRotation(){
        _rotatingActivated = false;
        m_onDeactivateMovement.Invoke();
	}

	/// <summary>
	/// Switches between active and inactive, and fires the matching activate or deactivate event.
	/// </summary>
	public virtual void ToogleMovement(){
		
		if (_rotatingActivated){
            DeactivateRotation();
		}else{
            ActivateRotation();
		}
	}
}
