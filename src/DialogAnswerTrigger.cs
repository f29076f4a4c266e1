/*
 * Pairs answer triggers with a correctness flag and makes them clickable. A trigger shows an
 * optional animated bubble and copies its selected flag to the animator while input focus allows.
 * It bends its bubble arrow each frame. On a press or a submit it asks its Dialog to validate and
 * check the answer, waiting out a short destroy animation first when an animator exists.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

[Serializable]
public class DialogAnswer
{
	public DialogAnswerTrigger answer;
	public bool correct;
}
public class DialogAnswerTrigger : MonoBehaviour, IPointerDownHandler
{
	public bool selected;
	public GameObject dialogPrefab;
	public Dialog targetDialog;
	public AnimatedRope bubbleArrow;

	protected GameObject bubbleHolder;
	protected Animator bubbleAnimator;
	private Coroutine lastCoroutine;

	private Matrix4x4 rotationMatrixRight = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, -90), Vector3.one);
	private Matrix4x4 rotationMatrixLeft = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, 90), Vector3.one);

	void Awake()
	{
		if(dialogPrefab != null)
		{
			bubbleHolder = (GameObject)Instantiate(dialogPrefab, base.transform.position, base.transform.rotation);
			bubbleHolder.transform.SetParent(base.transform);
			bubbleHolder.transform.localPosition = new Vector3(0f, 0f, 0.15f);
			bubbleAnimator = bubbleHolder.GetComponent<Animator>();
		}
	}

	void LateUpdate()
	{
		if (bubbleAnimator != null)
		{
			if (PlayerInput.focusable)
			{
				bubbleAnimator.SetBool("Selected", selected);
			}
			else
			{
				bubbleAnimator.SetBool("Selected", false);
			}
		}

		if (bubbleArrow != null)
		{
			Vector3 targetPoint = bubbleArrow._handles[0].transform.position;
			Vector3 pos = bubbleArrow._handles[2].transform.position;

			Vector3 vect = (targetPoint - pos);
			float mag = vect.magnitude;
			Vector3 normVec = Vector3.zero;

			if(mag > 0)
			{
				normVec.x = vect.x / mag;
				normVec.y = vect.y / mag;
				normVec.z = vect.z / mag;
			}

			// Handle 1 goes to the handles' midpoint, offset at a right angle, always downward, by
			// half their distance. For example, handles at (2,0) and (0,0) put it at (1,-1).
			if (normVec.x > 0)
			{
				normVec = rotationMatrixRight.MultiplyVector(normVec);
			}
			else
			{
				normVec = rotationMatrixLeft.MultiplyVector(normVec);
			}

			bubbleArrow._handles[1].transform.position = Vector3.Lerp(targetPoint, pos, 0.5f) + normVec * mag * 0.5f;
		}
	}

	public void OnPointerDown(PointerEventData eventdata)
	{
		SelectAnswer();
	}
	/// <summary>
	/// Invalid answers are ignored. While the 0.2-second wait runs, lastCoroutine keeps repeated
	/// presses from checking twice.
	/// </summary>
	public void SelectAnswer()
	{
		if (!targetDialog.IsValidAnswer(this))
		{
			return;
		}

		if (bubbleAnimator == null)
		{
			targetDialog.AnswerCheck(this);
		}
		else if (lastCoroutine == null)
		{
			bubbleAnimator.SetTrigger("Destroy");
			lastCoroutine = StartCoroutine(CoroutineNextMessage());
		}
	}
	private IEnumerator CoroutineNextMessage()
	{
		yield return new WaitForSeconds(0.2f);
		targetDialog.AnswerCheck(this);

		lastCoroutine = null;
	}
}
