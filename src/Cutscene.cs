/*
 * Runs a scripted sequence of CutsceneCheckpoint objects on a character. A start call disables
 * player input, activates the first checkpoint, and sets the static inCutscene flag. Each
 * NextCheckpoint call moves one step forward, and after the last step CutsceneCompleted restores
 * input and resets everything so the cutscene can run again. While the cutscene is active, Update
 * moves the character horizontally at the speed set by the Move and Stop methods. The letterbox
 * and HUD controls are switched at start, and at the end only if the end setting differs.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using System.Collections.Generic;

public class Cutscene : MonoBehaviour {

	[System.Serializable]
	public class TriggerEvent : UnityEvent
	{
		
	}

	/// <summary>
	/// Static, so it is shared by every Cutscene instance and can be read anywhere through
	/// inCutscene.
	/// </summary>
	protected static bool _inCutscene;

	public static bool inCutscene { get { return _inCutscene; } }

	public static void SetInCutScene(bool value)
	{
		_inCutscene = value;
	}

	[SerializeField]
	[FormerlySerializedAs("onStart")]
	protected TriggerEvent m_onStart = new TriggerEvent();
	[SerializeField]
	[FormerlySerializedAs("onComplete")]
	protected TriggerEvent m_onComplete = new TriggerEvent();

	public TriggerEvent onStart { get{ return this.m_onStart; } set {this.m_onStart = value;} }
	public TriggerEvent onComplete { get{ return this.m_onComplete; } set {this.m_onComplete = value;} }

	public List<CutsceneCheckpoint> checkpoints = new List<CutsceneCheckpoint>();
	/// <summary>
	/// Index of the active checkpoint in checkpoints.
	/// </summary>
	public int checkpointCounter;
	public CALDAZACharacterController character;
	public bool activated;
	public bool showLetterBoxStart = true;
	public bool showLetterBoxEnd = false;
	public bool showHudControllsStart = false;
	public bool showHudControllsEnd = true;
	float characterSpeed = 0f;
	protected CALDAZATouchInput touchInput;

	void Awake()
	{
		// Links each checkpoint back to this cutscene and hides it until it is activated in turn.
		InitializeAllCheckpoints ();
	}

	public void CutsceneStart()
	{
		CutsceneStart (Melderel.SceneManager.GetPlayer());
	}

	public void CutsceneStart(Collider2D collider)
	{
		// Uses the Rigidbody2D the collider is attached to, so the collider can be on a child
		// object of the character.
		CutsceneStart (collider.attachedRigidbody.GetComponent<CALDAZACharacterController>());
	}

	public void CutsceneStart(CALDAZACharacterController characterController)
	{
		// Does nothing if the cutscene is already running or has no usable first checkpoint, which
		// stops overlapping triggers from starting it again.
		if (characterController == null || activated || checkpoints == null || checkpoints.Count == 0 || checkpoints[0] == null)return;
		_inCutscene = true;
		character = characterController;
		character.EnablePlayerInput (false);
		checkpoints [0].Activate ();
		activated = true;
		m_onStart.Invoke ();
		CameraController.ShowCinematic (showLetterBoxStart, 0.5f, null);
		TutorialTrigger.ShowControls (showHudControllsStart);
	}

	void InitializeAllCheckpoints()
	{
		for (int i = 0; i < checkpoints.Count; i++) 
		{
			if (checkpoints [i] == null)continue;

			checkpoints [i].cutscene = this;
			checkpoints [i].gameObject.SetActive (false);
		}
	}

	public void NextCheckpoint()
	{
		checkpoints [checkpointCounter].Deactivate ();
		// With 3 checkpoints the counter goes 0, 1, 2; the call made at index 2 finishes the
		// cutscene instead of advancing.
		if (checkpointCounter == checkpoints.Count - 1) 
		{
			CutsceneCompleted ();
			return;
		} 
		checkpointCounter++;
		checkpoints [checkpointCounter].Activate ();
	}

	public void CutsceneCompleted()
	{
		_inCutscene = false;
		character.ResetJump ();
		character.EnablePlayerInput (true);
		activated = false;
		// Changes the letterbox and HUD only when the end state differs from the one set at start.
		if(showLetterBoxStart != showLetterBoxEnd)CameraController.ShowCinematic (showLetterBoxEnd, 0.5f, null);
		if(showHudControllsStart != showHudControllsEnd)TutorialTrigger.ShowControls (showHudControllsEnd);
		checkpointCounter = 0;
		// Counter reset and checkpoint re-hiding happen before onComplete is invoked, so its
		// listeners see the cutscene already reset.
		InitializeAllCheckpoints ();
		m_onComplete.Invoke ();
	}

	public void JumpCharacter()
	{
		character.Jump ();
	}

	public bool waiting {
		get {
			// Reports the waiting state of the current checkpoint only.
			return checkpoints [checkpointCounter].waiting;
		}
	}

	public void Continue()
	{
		if (checkpoints [checkpointCounter].waiting) 
		{
			checkpoints [checkpointCounter].Continue ();
		}
	}

	public void MoveTo(int orientation)
	{
		// Uses orientation directly as the speed, for example 1 for right, -1 for left, and 0 to
		// stop.
		characterSpeed = orientation;
	}

	public void MoveCharacterRight()
	{
		characterSpeed = 1;
	}

	public void MoveCharacterLeft()
	{
		characterSpeed = -1;
	}

	public void StopCharacter()
	{
		characterSpeed = 0;
	}

	public void BarkCharacter()
	{
		// Returns silently when the character has no BarkEffect in its children.
		if (character.GetComponentInChildren<BarkEffect> () == null)return;
		character.GetComponentInChildren<BarkEffect> ().Bark (null);
	}

	public void BackflipCharacter()
	{		
		character.caldazaAnimationController.Idle (IDLE_TYPE.BACKFLIP);
	}

	public void CameraControlToObject(Transform target)
	{
		CameraController.instance.GetComponent<CameraObjectFollow> ().SetTarget (target);
		// The target movement type makes the camera follow the object given to CameraObjectFollow;
		// CameraControlToCharacter switches it back to trajectory.
		CameraController.instance.activeMovementType = CameraMovementTypes.target;
	}

	public void CameraControlToCharacter()
	{
		CameraController.instance.activeMovementType = CameraMovementTypes.trajectory;
	}

	void Update()
	{
		// characterSpeed is not reset when the cutscene ends; movement stops only because
		// activated becomes false.
		if (character != null && activated && characterSpeed != 0) {
			character.MoveHorizontal (characterSpeed);
		}
	}
}
