/*
 * Relays a CorePlatform's character enter and exit notifications into serialized UnityEvents that
 * can be wired in the Inspector. Subscription is added in OnEnable and removed in OnDisable, so
 * the events fire only while this component is enabled, and platform must be assigned before it is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

public class PressurePadTrigger : UIBehaviour
{
	/// <summary>
	/// A concrete serializable subclass of the generic UnityEvent, so the Inspector can store
	/// listeners that receive the character.
	/// </summary>
	[System.Serializable]
	public class TriggerEvent : UnityEvent<CALDAZACharacterController> {}

	[SerializeField]
	[FormerlySerializedAs("onCharacterEnter")]
	protected TriggerEvent m_onCharacterEnter = new TriggerEvent();

	[SerializeField]
	[FormerlySerializedAs("onCharacterExit")]
	protected TriggerEvent m_onCharacterExit = new TriggerEvent();

	public CorePlatform platform;

	public TriggerEvent onCharacterEnter
	{
		get { return m_onCharacterEnter; }
		set { m_onCharacterEnter = value; }
	}

	public TriggerEvent onCharacterExit
	{
		get { return m_onCharacterExit; }
		set { m_onCharacterExit = value; }
	}

	protected override void OnEnable() {
		base.OnEnable();
		platform.onCharacterEnter += OnCharacterEnter;
		platform.onCharacterExit += OnCharacterExit;
	}

	protected override void OnDisable() {
		base.OnDisable();
		platform.onCharacterEnter -= OnCharacterEnter;
		platform.onCharacterExit -= OnCharacterExit;
	}

	private void OnCharacterEnter(CALDAZACharacterController character) {
		m_onCharacterEnter.Invoke(character);
	}

	private void OnCharacterExit(CALDAZACharacterController character) {
		m_onCharacterExit.Invoke(character);
	}
}
