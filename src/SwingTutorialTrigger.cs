/*
 * Guides the player through a swing puzzle with a cursor that traces a half circle, plus a gamepad
 * prompt prefab when a gamepad is present. START shows the cursor and begins a press and release
 * coroutine loop that gates the tracing in Update. Update finishes the tutorial once the swing's
 * angle is within deviationAngle of destinationAngle; FINISHED hides everything, disables the
 * component and raises onTutorialComplete.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Serialization;
using Melderel;
using System.Collections;
using System.Collections.Generic;

public class SwingTutorialTrigger : MonoBehaviour
{
	public enum PuzzleState
	{
		NONE,
		START,
		FINISHED
	}

	public SwingPlatform swing;
	public TutorialCursor cursor;
	public float deviationAngle = 10f;
	public float radius = 1f;
	public float destinationAngle;
	public UnityEngine.Collider2D touchCollider;
	public float speed = 1f;
	public bool direction = true;
	public Transform targetParent;

	public GameObject gamepadPrefab;
	public GameObject appleTVPrefab;
	public GameObject standalonePrefab;

	[SerializeField]
	[FormerlySerializedAs("onTutorialComplete")]
	protected UnityEvent m_onTutorialComplete = new UnityEvent();
	public UnityEvent onTutorialComplete
	{
		get { return m_onTutorialComplete; }
		set { m_onTutorialComplete = value; }
	}

	private bool played;
	private float elapsedTime;
	private float animationTime;
	protected PuzzleState state;
	private bool movingFinger;
	protected GameObject tutorialGO;

	private void Awake()
	{
		cursor.Hide(.1f);
	}

	/// <summary>
	/// force lets the current state be re-entered, which OnInputEnabled uses to rebuild the prompt
	/// and restart the cursor loop; calls while inactive or disabled are dropped, including after
	/// FINISHED disables the component.
	/// </summary>
	public void ChangeState(PuzzleState state, bool force = false) {
		if (!force && this.state == state) return;
		if (!isActiveAndEnabled) { return; }

		this.state = state;
		switch (state) {
		case PuzzleState.NONE:
			DestroyGO();
			cursor.Hide(.1f);
			break;
		case PuzzleState.START:
			DestroyGO();
			// Stopping coroutines first keeps an earlier press and release loop from running
			// alongside the new one.
			StopAllCoroutines();
			if (PlayerInput.hasGamePad && gamepadPrefab != null) {
				InstantiateGO(gamepadPrefab);
			}
			cursor.Show(.1f);
			StartCoroutine(MouseDown());
			break;
		case PuzzleState.FINISHED:
			DestroyGO();
			StopAllCoroutines();
			cursor.Hide(.1f);
			DestroyGO();
			this.enabled = false;
			m_onTutorialComplete.Invoke();
			break;
		}
	}

	public void ChangeStateNone()
	{
		if (!isActiveAndEnabled) { return; }
		ChangeState(PuzzleState.NONE);
	}

	public void ChangeStateStart()
	{
		if (!isActiveAndEnabled) { return; }
		ChangeState(PuzzleState.START);
	}

	public void ChangeStateFinished()
	{
		if (!isActiveAndEnabled) { return; }
		ChangeState(PuzzleState.FINISHED);
	}

	/// <summary>
	/// Presses the cursor, then after half a second lets Update trace; MouseUp lifts it and
	/// restarts this after one second, forming the loop.
	/// </summary>
	private IEnumerator MouseDown()
	{
		cursor.MouseDown(.1f);
		yield return new WaitForSeconds(.5f);
		movingFinger = true;
	}

	private IEnumerator MouseUp()
	{
		movingFinger = false;
		cursor.MouseUp(.1f);
		yield return new WaitForSeconds(1f);
		StartCoroutine(MouseDown());
	}

	private void Update()
	{
		// The swing rotation is in radians; it is converted to degrees and wrapped into 0..360.
		// This check runs in every state.
		if (isMatchingAngle(Mathf.Repeat(swing.swingRotation * Mathf.Rad2Deg, 360f), destinationAngle, deviationAngle)) {
			ChangeState(PuzzleState.FINISHED);
		} else if (state == PuzzleState.START) {
			if (PlayerInput.hasGamePad) {
				PlayAnimation("drag-swing");
			}
			if (movingFinger) {
				// After more than two seconds of tracing, the path resets and the finger lifts.
				if (elapsedTime > 2f) {
					elapsedTime = 0f;
					animationTime = 0f;
					StartCoroutine(MouseUp());
				} else {
					if (direction)
						animationTime += Time.deltaTime;
					else
						animationTime -= Time.deltaTime;

					// The angle runs from -π to 0 and back, a lower half circle of radius around
					// this object; e.g. speed 1 and animationTime 0.5 give -π/2, the point (0,
					// -radius).
					cursor.transform.position = this.transform.position + new Vector3(
						Mathf.Cos(-Mathf.PI + Mathf.PingPong(animationTime * speed * Mathf.PI, Mathf.PI)) * radius,
						Mathf.Sin(-Mathf.PI + Mathf.PingPong(animationTime * speed * Mathf.PI, Mathf.PI)) * radius, 0f);
				}
				elapsedTime += Time.deltaTime;
			}
		}
	}

	protected bool isMatchingAngle(float angle, float destinationAngle, float deviationAngle)
	{
		// Folds the difference into 0..180 so it works across the 0/360 seam: angle 355 and
		// destination 5 give 350, folded to 10, which matches a deviation of 10.
		return Mathf.PingPong(Mathf.Abs(angle - destinationAngle), 180f) <= deviationAngle;
	}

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
