/*
 * Runs a scripted conversation. On Awake it clones the assigned DialogAsset and builds a hidden
 * holder for each message, with its bubble, bubble arrow and answer triggers. StartDialog shows
 * message 0. Plain messages advance after their delay or a skip; questions show answer triggers
 * whose AnswerCheck advances on a correct answer, or shows the wrong-answer bubble and resets on a
 * wrong one. Three coroutine handles act as a shared busy lock that refuses starting, answering
 * and skipping while set. Update keeps bubbles and answers placed and drives button selection of
 * answers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class Dialog : MonoBehaviour
{
	[Serializable]
	public class QuestionAnsweredEvent : UnityEvent<int> {}
	[Serializable]
	public class DialogStartedEvent : UnityEvent {}
	[Serializable]
	public class DialogCompletedEvent : UnityEvent {}
	[Serializable]
	public class DialogFailedEvent : UnityEvent<int> {}
	[Serializable]
	public class MessageEvent : UnityEvent<DialogMessage> {}

	private const string BUBBLE_ARROW_PATH = "Dialogs/Bubble Arrow";
	private const float PI05 = (Mathf.PI * .5f);

	/// <summary>
	/// Authored source. PrepareObjects clones it into dialog and reads character names and prefabs
	/// from it.
	/// </summary>
	public DialogAsset dialogAsset;
	public DialogCharacter[] characters;

	/// <summary>
	/// Runtime copy whose message holders and answer triggers are replaced by scene instances;
	/// later per-message lookups use it.
	/// </summary>
	public DialogAsset dialog;
	/// <summary>
	/// Index of the current message, plain or question; reset to 0 after a failure or a completion.
	/// </summary>
	public int questionCounter;
	public List<DialogMessage> messages;

	public DialogMessageHolder wrongAnswer;
	/// <summary>
	/// Scales each message's own delay: a message delay of 2 with this at 1.5 waits 3 seconds
	/// before advancing.
	/// </summary>
	public float messageDelay = 1f;

	/// <summary>
	/// Multiplies each character's placementRadius to get how far bubbles and answers sit from that
	/// character.
	/// </summary>
	public float placementRadius = 1f;
	/// <summary>
	/// Degrees per answer; the fan spans this times the answer count.
	/// </summary>
	public float minAngle = 45f;

	[SerializeField]
	[FormerlySerializedAs("onQuestionAnswered")]
	protected QuestionAnsweredEvent m_onQuestionAnswered = new QuestionAnsweredEvent();

	[SerializeField]
	[FormerlySerializedAs("onDialogStarted")]
	protected DialogStartedEvent m_onDialogStarted = new DialogStartedEvent();

	[SerializeField]
	[FormerlySerializedAs("onDialogCompleted")]
	protected DialogCompletedEvent m_onDialogCompleted = new DialogCompletedEvent();

	/// <summary>
	/// Set only when the completion coroutine finishes; nothing here sets it back to false.
	/// </summary>
	protected bool _completed = false;

	[SerializeField]
	[FormerlySerializedAs("onDialogFailed")]
	protected DialogFailedEvent m_onDialogFailed = new DialogFailedEvent();

	[SerializeField]
	[FormerlySerializedAs("onMessageShow")]
	protected MessageEvent m_onMessageShow = new MessageEvent();

	public bool completed
	{
		get
		{
			return _completed;
		}
	}

	public QuestionAnsweredEvent onQuestionAnswered
	{
		get
		{
			return m_onQuestionAnswered;
		}
		set
		{
			m_onQuestionAnswered = value;
		}
	}

	public DialogStartedEvent onDialogStarted
	{
		get
		{
			return m_onDialogStarted;
		}
		set
		{
			m_onDialogStarted = value;
		}
	}

	public DialogCompletedEvent onDialogCompleted
	{
		get
		{
			return m_onDialogCompleted;
		}
		set
		{
			m_onDialogCompleted = value;
		}
	}

	public DialogFailedEvent onDialogFailed
	{
		get
		{
			return m_onDialogFailed;
		}
		set
		{
			m_onDialogFailed = value;
		}
	}

	public MessageEvent onMessageShow
	{
		get
		{
			return m_onMessageShow;
		}
		set
		{
			m_onMessageShow = value;
		}
	}

	/// <summary>
	/// Shared by all Dialog instances; loaded from Resources by the first Awake that finds it null.
	/// </summary>
	private static GameObject bubbleArrowPrefab;

	private void Awake()
	{
		if (bubbleArrowPrefab == null)
		{
			bubbleArrowPrefab = Resources.Load<GameObject>(BUBBLE_ARROW_PATH);
		}

		// Must follow the prefab load, because SpawnBubbleArrow instantiates the prefab for each
		// message.
		PrepareObjects();
	}
	void OnDestroy()
	{
		if(bubbleArrowPrefab != null)
		{
			bubbleArrowPrefab = null;
		}
	}

	/// <summary>
	/// Refuses while a run is in progress or during the one-second failure or completion display.
	/// Both of those coroutines then clear their handle and the started flag, so a later call
	/// restarts from message 0.
	/// </summary>
	public void StartDialog()
	{
		if(_dialogStarted)
		{
			return;
		}

		if(activeMessageCoroutine != null || activeFailedCoroutine != null || activeCompleteCoroutine != null)
		{
			return;
		}

		_dialogStarted = true;
		ActivateQuestion(0);

		m_onDialogStarted.Invoke();
	}

	/// <summary>
	/// Also points currentMessage at this message, so Update keeps placing it until the next
	/// activation.
	/// </summary>
	protected void DeactivateQuestion(int counter)
	{
		currentMessage = dialog.messages[counter];
		currentMessage.messageHolder.gameObject.SetActive(false);
		for (int i = 0; i < currentMessage.answers.Count; i++)
		{
			dialog.messages[counter].answers[i].answer.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Plain messages start the advance timer; any other type shows its answers and waits for
	/// AnswerCheck.
	/// </summary>
	protected void ActivateQuestion(int counter)
	{
		currentMessage = dialog.messages[counter];
		currentMessage.messageHolder.gameObject.SetActive(true);

		if (currentMessage.type == DialogMessageType.MESSAGE)
		{
			activeMessageCoroutine = StartCoroutine(NextMessageCoroutine(currentMessage.delay * messageDelay));
		}
		else
		{
			for (int i = 0; i < currentMessage.answers.Count; i++)
			{
				dialog.messages[counter].answers[i].answer.gameObject.SetActive(true);
			}
		}

		// Talking events fire only when the speaker changes, and no stop event goes to a null
		// previous speaker; GetCharacter must find the new speaker.
		if(talkingCharacter != GetCharacter(currentMessage.character))
		{
			if(talkingCharacter != null)
			{
				talkingCharacter.onCharacterStopTalking.Invoke();
			}
			GetCharacter(currentMessage.character).onCharacterStartTalking.Invoke();
		}

		talkingCharacter = GetCharacter(currentMessage.character);
		answeringCharacter = GetCharacter(currentMessage.answeringCharacter);

		// The player's talk sound plays only when the speaker's name equals this fixed name,
		// ignoring case.
		if (string.Equals(talkingCharacter.character, "melderel", StringComparison.CurrentCultureIgnoreCase))
		{
			Melderel.SceneManager.GetPlayer().caldazaAnimationController.talkAudioSource.PlayRandom();
		}
		if (currentMessage.audioClip != null)
		{
			talkingCharacter.transform.GetComponent<AudioSource>().PlayOneShot(currentMessage.audioClip);
		}

		m_onMessageShow.Invoke(dialog.messages[counter]);

		UpdateMessagePositions();
	}

	protected void PrepareObjects()
	{
		// Instantiate copies the ScriptableObject, so the holders and answers replaced below
		// change the copy and not the asset.
		dialog = Instantiate<DialogAsset>(dialogAsset);
		GameObject wrongAnswerObj = (GameObject)Instantiate(dialog.wrongAnswerHolder.gameObject, base.transform.position, base.transform.rotation);

		wrongAnswerObj.transform.SetParent(base.transform);
		wrongAnswer = wrongAnswerObj.GetComponent<DialogMessageHolder>();
		wrongAnswer.targetDialog = this;
		wrongAnswer.gameObject.SetActive(false);

		// Each character named in the asset gets an AudioSource on the first mixer group matching
		// Objects. Its spatialBlend of 0 makes it play without 3D positioning; ActivateQuestion
		// plays message clips on it.
		for (int i = 0; i < dialogAsset.characters.Length; i++)
		{
			DialogCharacter character = GetCharacter(dialogAsset.characters[i]);
			AudioSource audioSource = character.transform.gameObject.AddComponent<AudioSource>();
			audioSource.outputAudioMixerGroup = CanvasSwitcher.instance.audioMixer.FindMatchingGroups("Objects")[0];
			audioSource.spatialBlend = 0f;
		}

		// The copy keeps the message order, so index i addresses the same message in dialogAsset
		// and in dialog.
		for (int i = 0; i < dialogAsset.messages.Count; i++)
		{
			if (dialogAsset.messages[i] == null)
				continue;

			GameObject holder = new GameObject("MHolder " + i);
			holder.transform.SetParent(base.transform);
			holder.transform.localPosition = Vector3.zero;

			dialog.messages[i].messageHolder = Instantiate<DialogMessageHolder>(dialogAsset.messages[i].messageHolder);
			dialog.messages[i].messageHolder.targetDialog = this;
			dialog.messages[i].messageHolder.gameObject.SetActive(false);
			dialog.messages[i].messageHolder.transform.SetParent(holder.transform);

			// Null when the speaker or its arrow transform is missing, which leaves the bubble
			// without an arrow.
			dialog.messages[i].messageHolder.bubbleArrow = SpawnBubbleArrow(dialog.messages[i].messageHolder.transform, GetCharacter(dialog.messages[i].character));

			if (dialog.messages[i].type == DialogMessageType.QUESTION)
			{
				// With the collider disabled, pointer presses on a question bubble are not
				// reported to its skip handler.
				dialog.messages[i].messageHolder.GetComponent<Collider2D>().enabled = false;
			}

			DialogCharacter character = GetCharacter(dialog.messages[i].character);
			if (character != null)
			{
				dialog.messages[i].messageHolder.targetTransform = character.transform;
				dialog.messages[i].messageHolder.transform.position = character.transform.position;
			}
			else
			{
				dialog.messages[i].messageHolder.transform.localPosition = Vector3.zero;
			}

			// Answer triggers are cloned hidden into the same holder at its origin;
			// UpdateMessagePositions spreads them once they are shown.
			for (int a = 0; a < dialogAsset.messages[i].answers.Count; a++)
			{
				if (dialogAsset.messages[i].answers[a].answer == null)
					continue;

				dialog.messages[i].answers[a].answer = Instantiate<DialogAnswerTrigger>(dialogAsset.messages[i].answers[a].answer);
				dialog.messages[i].answers[a].answer.gameObject.SetActive(false);
				dialog.messages[i].answers[a].answer.transform.SetParent(holder.transform);
				dialog.messages[i].answers[a].answer.transform.localPosition = Vector3.zero;
				dialog.messages[i].answers[a].answer.targetDialog = this;
			}
		}
	}

	/// <summary>
	/// Handle 0 sits on the bubble and handle 2 on the character's arrow transform. Handle 1 starts
	/// at the unit direction from the arrow point to the bubble, and the holder's LateUpdate then
	/// moves it every frame.
	/// </summary>
	private AnimatedRope SpawnBubbleArrow(Transform parent, DialogCharacter dialogCharacter)
	{
		if (dialogCharacter == null || dialogCharacter.transform == null || dialogCharacter.arrowTransform == null)
		{
			return null;
		}
		GameObject bubbleArrowObj = (GameObject)Instantiate(bubbleArrowPrefab, parent.transform.position, parent.transform.rotation);
		bubbleArrowObj.transform.SetParent(parent);

		AnimatedRope bubbleArrowAnim = bubbleArrowObj.GetComponent<AnimatedRope>();

		bubbleArrowAnim._handles[0].transform.SetParent(parent);
		bubbleArrowAnim._handles[0].transform.localPosition = Vector3.zero;

		bubbleArrowAnim._handles[2].transform.SetParent(dialogCharacter.arrowTransform);
		bubbleArrowAnim._handles[2].transform.localPosition = Vector3.zero;

		bubbleArrowAnim._handles[1].transform.SetParent(parent);
		bubbleArrowAnim._handles[1].transform.localPosition = (parent.transform.position - dialogCharacter.arrowTransform.position).normalized;

		return bubbleArrowAnim;
	}

	/// <summary>
	/// Rejects any answer while any coroutine runs, and any trigger that is not in the current
	/// message.
	/// </summary>
	public bool IsValidAnswer(DialogAnswerTrigger selectedAnswer)
	{
		if(activeMessageCoroutine != null || activeFailedCoroutine != null || activeCompleteCoroutine != null)
		{
			return false;
		}

		for(int i = 0; i < dialog.messages[questionCounter].answers.Count; i++)
		{
			if(dialog.messages[questionCounter].answers[i].answer == selectedAnswer)
			{
				return true;
			}
		}

		return false;
	}
	public void AnswerCheck(DialogAnswerTrigger selectedAnswer)
	{
		if(activeMessageCoroutine != null || activeFailedCoroutine != null || activeCompleteCoroutine != null)
		{
			return;
		}

		for(int i = 0; i < dialog.messages[questionCounter].answers.Count; i++)
		{
			if(dialog.messages[questionCounter].answers[i].answer == selectedAnswer)
			{
				if(dialog.messages[questionCounter].answers[i].correct)
				{
					// The event fires before NextMessage, so listeners still get the answered
					// question's index.
					QuestionAnswered();
					NextMessage();
				}
				else
				{
					DialogFailed();
				}
				return;
			}
		}

		Debug.Log("Answer not found");
	}

	protected void QuestionAnswered()
	{
		m_onQuestionAnswered.Invoke(questionCounter);
	}

	/// <summary>
	/// True only while a timed plain message is waiting, which excludes questions and the failure
	/// and completion phases.
	/// </summary>
	public bool CanSkipMessage()
	{
		if(activeMessageCoroutine == null || activeFailedCoroutine != null || activeCompleteCoroutine != null)
		{
			return false;
		}

		return true;
	}
	public void SkipMessageDelay()
	{
		if(activeMessageCoroutine == null || activeFailedCoroutine != null || activeCompleteCoroutine != null)
		{
			return;
		}

		StopCoroutine(activeMessageCoroutine);
		// Cleared before NextMessage. A following question starts no new timer, so a leftover
		// handle would block every answer.
		activeMessageCoroutine = null;

		NextMessage();
	}

	protected IEnumerator NextMessageCoroutine(float delay)
	{
		// A zero or negative delay never ends, so the message stays until SkipMessageDelay stops
		// this coroutine.
		if (delay <= 0)
		{
			while(true)
			{
				yield return new WaitForEndOfFrame();
			}
		}

		yield return new WaitForSeconds(delay);

		activeMessageCoroutine = null;
		NextMessage();
	}
	protected void NextMessage()
	{
		DeactivateQuestion(questionCounter);
		// With 3 messages and the counter at 2, 3 >= 3, so the run completes instead of advancing.
		if (questionCounter + 1 >= dialog.messages.Count)
		{
			DialogCompleted();
		}
		else
		{
			questionCounter++;
			ActivateQuestion(questionCounter);
		}
	}

	protected void DialogFailed()
	{
		if(activeFailedCoroutine != null)
		{
			return;
		}

		activeFailedCoroutine = StartCoroutine(DialogFailedCoroutine());
	}
	protected Coroutine activeMessageCoroutine;
	protected Coroutine activeFailedCoroutine;
	protected Coroutine activeCompleteCoroutine;

	protected IEnumerator DialogFailedCoroutine()
	{
		Debug.Log("Dialog failed");
		DeactivateQuestion(questionCounter);

		// Places the wrong-answer bubble where the current bubble sat, above the talking
		// character.
		wrongAnswer.transform.position = talkingCharacter.transform.position + new Vector3(0f, talkingCharacter.placementRadius * placementRadius, 0f);

		wrongAnswer.gameObject.SetActive(true);

		yield return new WaitForSeconds(1f);

		activeFailedCoroutine = null;

		wrongAnswer.gameObject.SetActive(false);

		// The failing index is reported before the counter and the started flag are reset.
		m_onDialogFailed.Invoke(questionCounter);

		questionCounter = 0;
		_dialogStarted = false;
	}

	/// <summary>
	/// Waits one second, then marks the dialog completed, raises the event and resets for another
	/// run.
	/// </summary>
	protected void DialogCompleted()
	{
		activeCompleteCoroutine = StartCoroutine(DialogCompletedCoroutine());
	}
	protected IEnumerator DialogCompletedCoroutine()
	{
		yield return new WaitForSeconds(1f);

		activeCompleteCoroutine = null;

		_completed = true;
		m_onDialogCompleted.Invoke();

		_dialogStarted = false;
		questionCounter = 0;
	}

	/// <summary>
	/// Null until the first activation; while it is null, Update skips placement and clears the
	/// selection.
	/// </summary>
	private DialogMessage currentMessage;

	/// <summary>
	/// Returns the first non-null character whose name matches exactly, case-sensitive, or null
	/// when none matches or the array is empty.
	/// </summary>
	public DialogCharacter GetCharacter(string character)
	{
		if(characters == null || characters.Length == 0)
		{
			return null;
		}

		for (int i = 0; i < characters.Length; i++)
		{
			if(characters[i] == null)
			{
				continue;
			}
			if(characters[i].character == character)
			{
				return characters[i];
			}
		}

		return null;
	}

	protected DialogCharacter talkingCharacter;
	protected DialogCharacter answeringCharacter;
	protected bool _dialogStarted;

	public DialogAnswer selectedDialogAnswer;
	/// <summary>
	/// The getter gives the selected entry's index among the current answers, compared by reference
	/// and skipping inactive triggers, or -1 if not found. The setter clears the selection when
	/// given an out-of-range index.
	/// </summary>
	public int selectedAnswerIndex
	{
		get
		{
			if(selectedDialogAnswer == null || !selectedDialogAnswer.answer.isActiveAndEnabled)
			{
				return -1;
			}
			if(currentMessage == null || currentMessage.answers == null || currentMessage.answers.Count == 0)
			{
				return -1;
			}
			for(int i = 0; i < currentMessage.answers.Count; i++)
			{
				if(currentMessage.answers[i] == null || !currentMessage.answers[i].answer.isActiveAndEnabled)
				{
					continue;
				}
				if(currentMessage.answers[i] == selectedDialogAnswer)
				{
					return i;
				}
			}
			return -1;
		}
		set
		{
			if(currentMessage == null || currentMessage.answers == null || currentMessage.answers.Count == 0)
			{
				selectedDialogAnswer = null;
				return;
			}

			if(value < 0 || value >= currentMessage.answers.Count)
			{
				selectedDialogAnswer = null;
			}
			else
			{
				selectedDialogAnswer = currentMessage.answers[value];
			}
		}
	}
	private void Update()
	{
		UpdateMessagePositions();
		UpdateAnswerSelection();
	}
	/// <summary>
	/// Keeps the bubble above the talking character and, for questions, fans the answers above the
	/// answering character. With minAngle 45 and 3 answers the span is 135 degrees, so indexes 0, 1
	/// and 2 land at 157.5, 90 and 22.5 degrees, running left to right. A single answer sits
	/// straight up.
	/// </summary>
	private void UpdateMessagePositions()
	{
		if (currentMessage == null)
			return;

		float deltaTime = Time.deltaTime;

		var trans = currentMessage.messageHolder.transform;
		Vector3 posVector = trans.position;

		trans.position = talkingCharacter.transform.position + new Vector3(0f, talkingCharacter.placementRadius * placementRadius, 0f);

		if (currentMessage.type != DialogMessageType.MESSAGE)
		{
			Vector3 targetPos = answeringCharacter.transform.position;

			int count = currentMessage.answers.Count;
			float lastIndex = count - 1;
			float calcMinAngle = minAngle * Mathf.Deg2Rad;

			float angleWidth = calcMinAngle * count;
			float angleWidthHalf = angleWidth * .5f;
			float calcAngle;
			float normalizedCurrentAngle;
			Vector3 calcVector = Vector3.zero;
			for (int i = 0; i < currentMessage.answers.Count; i++)
			{
				normalizedCurrentAngle = lastIndex > 0 ? i / (lastIndex) : .5f;

				// The 1 - t inversion puts index 0 at the left end; adding PI05, 90 degrees,
				// centres the fan straight up.
				calcAngle = Mathf.Lerp(-angleWidthHalf, angleWidthHalf, 1 - normalizedCurrentAngle) + PI05;
				calcVector.x = Mathf.Cos(calcAngle) * answeringCharacter.placementRadius * placementRadius;
				calcVector.y = Mathf.Sin(calcAngle) * answeringCharacter.placementRadius * placementRadius;

				DialogAnswer dialogAnswer = currentMessage.answers[i];
				Transform transAnswer = dialogAnswer.answer.transform;
				transAnswer.position = targetPos + calcVector;
			}
		}
	}

	/// <summary>
	/// Runs button navigation only while PlayerInput.focusable; otherwise every highlight is
	/// cleared.
	/// </summary>
	void UpdateAnswerSelection()
	{
		if(currentMessage == null || currentMessage.answers == null || currentMessage.answers.Count == 0)
		{
			selectedDialogAnswer = null;
			return;
		}

		if(PlayerInput.focusable)
		{
			int selectedAnswerIndex = this.selectedAnswerIndex;
			// With no valid selection, the first answer is selected and no button is read this
			// frame.
			if (selectedAnswerIndex < 0)
			{
				selectedDialogAnswer = currentMessage.answers[0];
			}
			else if(PlayerInput.Get.GetButtonDown(PlayerInput.Submit))
			{
				Debug.Log("Selected Answer: " + selectedAnswerIndex);

				if(selectedDialogAnswer != null)
				{
					selectedDialogAnswer.answer.SelectAnswer();
				}

				// Cleared after submit, so the next frame selects the first answer again.
				selectedDialogAnswer = null;
			}
			else if(PlayerInput.Get.GetNegativeButtonDown(PlayerInput.SelectHorizontal))
			{
				// Left and right stop at the first and last answers instead of wrapping.
				if(selectedAnswerIndex - 1 >= 0)
				{
					this.selectedAnswerIndex = selectedAnswerIndex - 1;
				}
				else
				{
					this.selectedAnswerIndex = 0;
				}
			}
			else if(PlayerInput.Get.GetButtonDown(PlayerInput.SelectHorizontal))
			{
				if(selectedAnswerIndex + 1 < currentMessage.answers.Count)
				{
					this.selectedAnswerIndex = selectedAnswerIndex + 1;
				}
				else
				{
					this.selectedAnswerIndex = currentMessage.answers.Count - 1;
				}
			}

			// Sets the selected flag that each trigger's LateUpdate passes to its animator.
			for(int i = 0; i < currentMessage.answers.Count; i++)
			{
				currentMessage.answers[i].answer.selected = currentMessage.answers[i] == selectedDialogAnswer;
			}
		}
		else
		{
			for(int i = 0; i < currentMessage.answers.Count; i++)
			{
				currentMessage.answers[i].answer.selected = false;
			}
		}
	}
}
