/*
 * Shows a tap tutorial cursor, plus a gamepad prompt prefab when a gamepad is present, until tree
 * reports completed. START rebuilds the prompt and starts a repeating tap; Update plays the
 * prompt's chop animation each frame in START and switches to FINISHED once the tree is done,
 * which removes the prompt, hides the cursor and disables the component. Re-entering the current
 * state when input is enabled rebuilds the prompt for the current device.
 */
using UnityEngine;
using UnityEngine.UI;
using Melderel;

public class TreeTutorialTrigger : MonoBehaviour
{
	public enum PuzzleState
	{
		NONE,
		START,
		FINISHED
	}

	public FallingTree tree;
	public TutorialCursor cursor;

	public Transform targetParent;
	public GameObject gamepadPrefab;
	public GameObject appleTVPrefab;
	public GameObject standalonePrefab;

	private bool played;
	protected PuzzleState state;
	protected GameObject tutorialGO;

	private void Awake()
	{
		cursor.Hide(.1f);
	}

	public void ChangeState(PuzzleState state, bool force = false) {
		if (!force && this.state == state) return;
		this.state = state;
		switch (state) {
		case PuzzleState.NONE:
			DestroyGO();
			cursor.Hide(.1f);
			break;
		case PuzzleState.START:
			DestroyGO();
			if (PlayerInput.hasGamePad && gamepadPrefab != null) {
				InstantiateGO(gamepadPrefab);
			}
			TapGesture();
			break;
		case PuzzleState.FINISHED:
			DestroyGO();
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

	private void TapGesture()
	{
		if (!this.enabled) { return; }
		cursor.Tap(.1f);
		// Moving the cursor to where it already is for 0.7 s acts as a delay; the callback taps
		// again only while the component stays enabled.
		cursor.MoveTo(cursor.transform.position, .7f, delegate (TinyTween tween1) {
			if (this.enabled) {
				cursor.Idle(.1f);
				TapGesture();
			}
		});
	}

	private void Update()
	{
		if (tree.completed) {
			ChangeState(PuzzleState.FINISHED);
		} else if (state == PuzzleState.START && PlayerInput.hasGamePad) {
			PlayAnimation("chopTree");
		}
	}

	/// <summary>
	/// Any earlier prompt is destroyed first so only one exists; the new one sits under
	/// targetParent at its local origin.
	/// </summary>
	protected Animator InstantiateGO(GameObject prefab) {
		DestroyGO();
		tutorialGO = Instantiate(prefab);
		tutorialGO.transform.SetParent(targetParent);
		tutorialGO.transform.localPosition = Vector3.zero;
		return tutorialGO.GetComponent<Animator>();
	}

	protected void PlayAnimation(string name) {
		if (tutorialGO == null) {
			return;
		}
		Animator animator = tutorialGO.GetComponent<Animator>();
		if (animator == null) {
			return;
		}
		animator.Play(name);
	}

	#region Override
	private void OnEnable()
	{
		SceneManager.OnInputEnabled += OnInputEnabled;
	}

	private void OnInputEnabled(CALDAZACharacterController character, CALDAZAInput input)
	{
		ChangeState(this.state, true);
	}

	private void OnDisable()
	{
		SceneManager.OnInputEnabled -= OnInputEnabled;
	}

	protected void DestroyGO() {
		if (tutorialGO != null) {
			Destroy(tutorialGO);
			tutorialGO = null;
		}
	}
	#endregion
}
