/*
 * Runs a wheel-turning tutorial as a three-state machine. START shows a cursor that presses,
 * circles around this object and releases in a loop, plus a gamepad prefab when a gamepad is
 * present; FINISHED hides everything, disables the component and raises onTutorialComplete. Update
 * moves to FINISHED as soon as the wheel's rotation comes within deviationAngle of
 * destinationAngle, from any state. While enabled, the component re-applies its current state
 * whenever input is enabled.
 */
using UnityEngine;
using UnityEngine.Serialization;
using Melderel;

public class WheelTutorialTrigger : MonoBehaviour
{
	public RotateWithFinger wheel;
	public TutorialCursor cursor;
	public float destinationAngle;

	public Transform targetParent;

	public GameObject gamepadPrefab;
	public GameObject appleTVPrefab;
	public GameObject standalonePrefab;

	/// <summary>
	/// Keeps values that were saved under the old field name.
	/// </summary>
	[SerializeField, FormerlySerializedAsAttribute("onTutorialComplete")]
	protected UnityEngine.Events.UnityEvent m_onTutorialComplete = new UnityEngine.Events.UnityEvent();

	public UnityEngine.Events.UnityEvent onTutorialComplete
	{
		get { return m_onTutorialComplete; }
		set { m_onTutorialComplete = value; }
	}

	private bool played;

	private float elapsedTime;
	private float animationTime;

	public float deviationAngle = 10f;

	public float radius = 1f;
	public float speed = 1f;

	public bool direction = true;

	protected PuzzleState state = PuzzleState.NONE;

	private bool movingFinger = false;

	public enum PuzzleState
	{
		NONE,
		START,
		FINISHED,
	}

	protected GameObject tutorialGO;

	void Awake()
	{
		cursor.Hide(0.1f);
	}
	/// <summary>
	/// Ignores a repeat of the current state unless forced, and does nothing while the component is
	/// inactive or disabled; the new state is stored before its side effects run.
	/// </summary>
	public void ChangeState(PuzzleState state, bool force = false)
	{
		if(!force && this.state == state)
			return;

		if(!isActiveAndEnabled)
			return;

		this.state = state;

		switch(state)
		{
		case PuzzleState.NONE:
			DestroyGO();
			cursor.Hide(0.1f);
			break;

		case PuzzleState.START:
			DestroyGO();
			// Stopping coroutines first ensures only one press-and-release loop runs.
			StopAllCoroutines();
			if(PlayerInput.hasGamePad && gamepadPrefab != null)
			{
				InstantiateGO(gamepadPrefab);
			}
			
			cursor.Show(0.1f);
			StartCoroutine(MouseDown());
			
			break;
		case PuzzleState.FINISHED:
			DestroyGO();

			StopAllCoroutines();
			cursor.Hide(0.1f);
			// Disabling stops Update, so the angle check cannot fire FINISHED again, and OnDisable
			// drops the input subscription.
			enabled = false; // kill this script

			m_onTutorialComplete.Invoke();
			break;
		}
	}

	public void ChangeStateNone()
	{
		if(!isActiveAndEnabled)
			return;

		ChangeState(PuzzleState.NONE);
	}
	public void ChangeStateStart()
	{
		if(!isActiveAndEnabled)
			return;
		
		ChangeState(PuzzleState.START);
	}
	public void ChangeStateFinished()
	{
		if(!isActiveAndEnabled)
			return;
		
		ChangeState(PuzzleState.FINISHED);
	}

	/// <summary>
	/// Presses the cursor, waits half a second, then lets Update start circling.
	/// </summary>
	System.Collections.IEnumerator MouseDown()
	{
		cursor.MouseDown(0.1f);
		
		yield return new WaitForSeconds(0.5f);

		movingFinger = true;
	}

	/// <summary>
	/// Releases the cursor, waits a second, then starts the next press.
	/// </summary>
	System.Collections.IEnumerator MouseUp()
	{
		movingFinger = false;

		cursor.MouseUp(0.1f);

		yield return new WaitForSeconds(1f);

		StartCoroutine(MouseDown());
	}

	void Update()
	{
		if(isMatchingAngle(wheel._rotation, destinationAngle, deviationAngle) == true)
		{
			ChangeState(PuzzleState.FINISHED);
		}
		else if(state == PuzzleState.START)
		{
			// Called every frame while a gamepad is present; does nothing if no tutorial object
			// exists.
			if(PlayerInput.hasGamePad)
				PlayAnimation("drag-wheel");

			if(movingFinger == true)
			{
				// elapsedTime also grows during the 1 s release and 0.5 s press waits, so after a
				// reset the circling lasts only about 1.5 s.
				if(elapsedTime > 3)
				{
					elapsedTime = 0;
					StartCoroutine(MouseUp());
				}
				else
				{
					if(direction == true)
						animationTime += Time.deltaTime;
					else
						animationTime -= Time.deltaTime;

					// The cursor traces a circle of the given radius around this object, one turn
					// every 1/speed seconds; direction chooses counter-clockwise or clockwise.
					cursor.transform.position = this.transform.position + new Vector3(Mathf.Cos(animationTime * Mathf.PI * 2f * speed) * radius, Mathf.Sin(animationTime * Mathf.PI * 2f * speed) * radius, 0 );
				}
			}

			elapsedTime += Time.deltaTime;
		}
	}
	
	/// <summary>
	/// The absolute difference is folded onto 0–180 by PingPong, so 350 against 0 gives 10, which
	/// matches at the default 10° deviation.
	/// </summary>
	protected bool isMatchingAngle(float angle, float destinationAngle, float deviationAngle)
	{
		return Mathf.PingPong(Mathf.Abs(angle - destinationAngle), 180) <= deviationAngle;
	}

	/// <summary>
	/// Replaces any earlier tutorial object, parents the new one under targetParent at zero local
	/// offset and returns its Animator, if it has one.
	/// </summary>
	protected Animator InstantiateGO(GameObject prefab)
	{
		DestroyGO();

		tutorialGO = Instantiate(prefab);
		tutorialGO.transform.SetParent(targetParent);
		tutorialGO.transform.localPosition = Vector3.zero;

		return tutorialGO.GetComponent<Animator>();
	}

	protected void PlayAnimation(string name)
	{
		if(tutorialGO == null)
			return;

		var anim = tutorialGO.GetComponent<Animator>();
		if(anim == null)
			return;

		anim.Play(name);
	}

	void OnEnable()
	{
		Melderel.SceneManager.OnInputEnabled += OnInputEnabled;
	}

	/// <summary>
	/// Forcing re-applies the current state, so its prefab and cursor are rebuilt once input is
	/// enabled.
	/// </summary>
	void OnInputEnabled (CALDAZACharacterController character, CALDAZAInput input) 
	{
		ChangeState(state, true);
	}

	void OnDisable()
	{
		Melderel.SceneManager.OnInputEnabled -= OnInputEnabled;
	}

	protected void DestroyGO()
	{
		if(tutorialGO != null)
		{
			Destroy(tutorialGO);
			tutorialGO = null;
		}
	}

}
