/*
 * Reacts to bark signals broadcast through BarkTrigger's static delegates. It subscribes while
 * enabled and unsubscribes on disable, so only enabled instances respond. A full bark runs the
 * camera's bark effect for duration seconds, shaped by effectCurve. It then fires the animator's
 * "bark" trigger and invokes onBark. The other signal only invokes onBarkWithoutEffect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

public class BarkEffect : UIBehaviour {
    public CALDAZACharacterController characterController;
    public LayerMask barkLayerMask;
    public Animator barkEffectAnimation;
    public AnimationCurve effectCurve = AnimationCurve.Linear(0, 0, 1, 1);
    /// <summary>
    /// Fixed at half a second and not serialized, so only code in this class or a subclass can
    /// change it.
    /// </summary>
    protected float duration = 0.5f;

    #region Required Variables

    [Serializable]
    public class TriggerEvent : UnityEngine.Events.UnityEvent { }

    [FormerlySerializedAs("onBark")]
    [SerializeField]
    protected TriggerEvent m_onBark = new TriggerEvent();
    [SerializeField]
    [FormerlySerializedAs("onBark")]
    protected TriggerEvent m_onBarkWithoutEffect = new TriggerEvent();

    public TriggerEvent onBark { get { return m_onBark; } set { m_onBark = value; } }
    public TriggerEvent onBarkWithoutEffect { get { return m_onBarkWithoutEffect; } set { m_onBarkWithoutEffect = value; } }

    #endregion

    protected override void OnEnable() {
        base.OnEnable();
        BarkTrigger.barkDelegate += Bark;
        BarkTrigger.barkWithoutEffectDelegate += BarkWithoutEffect;
    }

    protected override void OnDisable() {
        base.OnDisable();
        BarkTrigger.barkDelegate -= Bark;
        BarkTrigger.barkWithoutEffectDelegate -= BarkWithoutEffect;
    }

    public void Bark(Transform target) {
        CameraController.BarkEffect(duration, effectCurve, null, target);
        barkEffectAnimation.SetTrigger("bark");
        m_onBark.Invoke();
    }

    public void BarkWithoutEffect(Transform target) {
        m_onBarkWithoutEffect.Invoke();
    }
}
