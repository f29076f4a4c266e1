/*
 * Drives a tap demonstration on a tutorial cursor through three states: START begins a repeating
 * tap, NONE hides the cursor, and FINISHED hides it and disables the component. The tap loop ends
 * by itself once the state leaves START or the component is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class TapTutorialTrigger : MonoBehaviour
{
	public enum PuzzleState
	{
		NONE,
		START,
		FINISHED
	}

	public TutorialCursor cursor;

	private bool played;
	protected PuzzleState state;

	[SerializeField]
	[FormerlySerializedAs("onTutorialComplete")]
	protected UnityEvent m_onTutorialComplete = new UnityEvent();
	public UnityEvent onTutorialComplete
	{
		get { return m_onTutorialComplete; }
		set { m_onTutorialComplete = value; }
	}

	private void Awake()
	{
		cursor.Hide(.1f);
	}

	public void ChangeState(PuzzleState state, bool force = false) {
		// Repeating the current state is ignored unless force is set, so a second START does not
		// begin another tap loop.
		if (!force && this.state == state) return;
		this.state = state;
		switch (state) {
		case PuzzleState.NONE:
			cursor.Hide(.1f);
			break;
		case PuzzleState.START:
			TapGesture();
			break;
		case PuzzleState.FINISHED:
			cursor.Hide(.1f);
			this.enabled = false;
			break;
		}
	}

	public void ChangeStateNone()
	{
		ChangeState(PuzzleState.NONE);
	}

	public void ChangeStateStart()
	{
		ChangeState(PuzzleState.START);
	}

	public void ChangeStateFinished()
	{
		ChangeState(PuzzleState.FINISHED);
	}

	/// <summary>
	/// Each 0.7 second move to the current position acts as a timer; its callback repeats the tap
	/// while enabled and in START.
	/// </summary>
	private void TapGesture()
	{
		if (!this.enabled) { return; }
		cursor.Tap(.1f);
		cursor.MoveTo(cursor.transform.position, .7f, delegate (TinyTween tween1) {
			if (this.enabled && state == PuzzleState.START) {
				cursor.Idle(.1f);
				TapGesture();
			}
		});
	}
}
