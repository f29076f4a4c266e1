/*
 * Drives a message bubble. On Awake it spawns the bubble prefab as a child placed slightly back in
 * z and keeps its animator. A pointer press on the bubble or the submit button asks the Dialog to
 * skip the current timed message; when an animator exists, it plays Destroy and waits 0.2 seconds
 * first. Each frame it bends the middle handle of the bubble arrow.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class DialogMessageHolder : MonoBehaviour, IPointerDownHandler
{
	public GameObject DialogPrefab;
	public Dialog targetDialog;
	public Transform targetTransform;
	public AnimatedRope bubbleArrow;

	protected GameObject bubbleHolder;
	protected Animator bubbleAnimator;

	void Awake()
	{
		bubbleHolder = (GameObject)Instantiate(DialogPrefab, base.transform.position, base.transform.rotation);
		bubbleHolder.transform.SetParent(base.transform);
		bubbleHolder.transform.localPosition = new Vector3(0f, 0f, 0.15f);
		bubbleAnimator = bubbleHolder.GetComponent<Animator>();
	}

	public void OnPointerDown(PointerEventData eventdata)
	{
		SkipMessage();
	}
	/// <summary>
	/// CanSkipMessage refuses questions and the failure and completion phases. lastCoroutine keeps
	/// repeated presses during the wait from skipping twice.
	/// </summary>
	public void SkipMessage()
	{
		if (!targetDialog.CanSkipMessage())
		{
			return;
		}

		if (bubbleAnimator == null)
		{
			targetDialog.SkipMessageDelay();
		}
		else if (lastCoroutine == null)
		{
			bubbleAnimator.SetTrigger("Destroy");
			lastCoroutine = StartCoroutine(CoroutineNextMessage());
		}
	}

	private Coroutine lastCoroutine;
	private Matrix4x4 rotationMatrixRight = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, -90), Vector3.one);
	private Matrix4x4 rotationMatrixLeft = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, 90), Vector3.one);

	private void LateUpdate()
	{
		if(bubbleArrow != null)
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

			if (normVec.x > 0)
			{
				normVec = rotationMatrixRight.MultiplyVector(normVec);
			}
			else
			{
				normVec = rotationMatrixLeft.MultiplyVector(normVec);
			}

			// Same curve as on answer triggers but with a quarter-length offset: handles at (2,0)
			// and (0,0) put the middle at (1,-0.5).
			bubbleArrow._handles[1].transform.position = Vector3.Lerp(targetPoint, pos, 0.5f) + normVec * mag * 0.25f;
		}

		// Polled here by the active bubble, so the button skips the message without pointing at
		// it.
		if (PlayerInput.Get.GetButtonDown(PlayerInput.Submit))
		{
			SkipMessage();
		}
	}
	private IEnumerator CoroutineNextMessage()
	{
		yield return new WaitForSeconds(0.2f);
		targetDialog.SkipMessageDelay();

		lastCoroutine = null;
	}
}
