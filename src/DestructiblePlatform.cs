/*
 * Counts taps on a platform and reports each new count through onTap. When the count reaches
 * requiredTaps, it makes the platform's master rigidbody kinematic, disables its collider, fires
 * onComplete and disables this component.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System;
using UnityEngine.Serialization;
using UnityEngine.Assertions;

[SelectionBase]
[RequireComponent(typeof(Collider2D))]
public class DestructiblePlatform : UIBehaviour, IPointerDownHandler
{
    [Serializable]
    public class OnCompleteEvent : UnityEvent {}

    [Serializable]
    public class OnTapEvent : UnityEvent<int> {}

	[Tooltip("How many taps are required for destruction.")]
	[Range(1, 10)]
	public int requiredTaps = 3;

	[HideInInspector]
	public int taps = 0;

	public CorePlatform platform;

    [SerializeField]
    [FormerlySerializedAs("onComplete")]
    protected OnCompleteEvent m_onComplete = new OnCompleteEvent();
    [SerializeField]
    [FormerlySerializedAs("onTap")]
    protected OnTapEvent m_onTap = new OnTapEvent();

    #region Properties

    public OnCompleteEvent onComplete
    {
        get { return m_onComplete; }
        set { m_onComplete = value; }
    }

    public OnTapEvent onTap
    {
        get { return m_onTap; }
        set { m_onTap = value; }
    }

    #endregion

    /// <summary>
    /// After completion disables this component, IsActive is false, so further presses stop here.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        //// Do nothing if not active or eventData is not left mouse button.
        if (!IsActive() || eventData.button != PointerEventData.InputButton.Left)
            return;

        Tap();
    }

    /// <summary>
    /// Example: with requiredTaps 3, calls report 1, 2 and 3, and the third completes; Tap itself
    /// does not check enabled, so direct calls keep counting and complete again.
    /// </summary>
    public void Tap()
	{
		taps++;

        m_onTap.Invoke(taps);

        if (taps >= requiredTaps)
		{
			platform.masterRigidBody.isKinematic = true;
			platform.GetComponent<Collider2D>().enabled = false;

            m_onComplete.Invoke();

			this.enabled = false;
		}
	}
}
