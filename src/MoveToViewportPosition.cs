/*
 * Moves the object from where it stands when Play is called to a main-camera viewport point at its
 * current camera depth, then raises onComplete. A paused TinyTween built in Awake drives each
 * frame, and Play records the start and resumes it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class MoveToViewportPosition : MonoBehaviour {
	
	[System.Serializable]
	public class CompleteEvent : UnityEvent {}

	private TinyTween tinyTween;
	private Vector3 startPosition;
	public float duration = 1;
	public Vector2 position = Vector2.one;

	[FormerlySerializedAs("onComplete")]
	[SerializeField]
	protected CompleteEvent m_onComplete = new CompleteEvent();
	public CompleteEvent onComplete { get { return m_onComplete; } set { m_onComplete = value; } }

	void Awake () 
	{
		// The target is recomputed on every update, so it follows camera movement, and motion is
		// linear because normalizedProgress is used. duration is read only here.
		tinyTween = new TinyTween (duration, null, TinyTween.WrapMode.ONCE, null, (TinyTween tween) => {

			float distance = (Mathf.Abs (Camera.main.transform.position.z - transform.position.z));
			
			Vector3 screenPosition = Camera.main.ViewportToWorldPoint(new Vector3(position.x, position.y, distance));

			transform.position = Vector3.Lerp(startPosition, screenPosition, tween.normalizedProgress);

		}, (tween) => {

			m_onComplete.Invoke();
		});

		// With a target set, the motor skips this tween while the component is disabled.
		tinyTween.target = this;
		tinyTween.Stop();
	}

	public void Play()
	{
		startPosition = transform.position;
		tinyTween.Play ();
	}

	void OnDestroy()
	{
		if( tinyTween!=null )
			tinyTween.Destroy ();
	}
}
