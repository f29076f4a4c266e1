using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

/// <summary>
/// Moves this object toward target every frame after Update, through its CorePlatform when one is
/// attached.
/// </summary>
public class MoveToPosition : MonoBehaviour {


	[System.Serializable]
	public class TriggerEvent : UnityEvent {}
	
	public Transform target; // This is the position we want to reach
	public bool moving = false; // Initial moving state
	public float speed = 1f; // Movement speed

	public bool blockHorizontalMovement; // Set true if we don't want to move in horizontal
	public bool blockVerticalMovement; // Set true if we don't want to move in vertical

	[SerializeField]
	[FormerlySerializedAs("onMovementStart")]
	protected TriggerEvent m_onMovementStart = new TriggerEvent();
	public TriggerEvent onMovementStart { get { return m_onMovementStart; } set { m_onMovementStart = value; } }

	[SerializeField]
	[FormerlySerializedAs("onTargetReached")]
	protected TriggerEvent m_onTargetReached = new TriggerEvent();
	public TriggerEvent onTargetReached { get { return m_onTargetReached; } set { m_onTargetReached = value; } }

	public void SetSpeed(float speed)
	{
		this.speed = speed;
	}

	public void SetTarget(Transform newTarget)
	{
		target = newTarget;
	}

	void LateUpdate ()
	{				
		updatePosition();
	}

	void updatePosition()
	{
		if (target == null)
		{
			moving = false;
			return;
		}

		// Limit the distance because otherwise it can vibrate
		if (Vector2.Distance(transform.position, target.position) < 0.01f)
		{

			// Don't invoke the event if the platform didn't move at all
			if (moving)
				m_onTargetReached.Invoke ();

			moving = false;
			return;
		}

		// Unlike MovePlatformToPosition, moving itself marks the start, so onMovementStart fires
		// once per leg and again after each arrival.
		if (!moving)
		{
			moving = true;
			m_onMovementStart.Invoke();
		}

		// From the current position, move to the target position, with a max deltaDistance
		Vector2 newPos = Vector2.MoveTowards (transform.position, target.position, speed * Time.deltaTime);

		// Block movement for horizontal or vertical movements
		if( blockHorizontalMovement && blockVerticalMovement ){
			// Stay in place
			newPos = transform.position;
		}else if( blockHorizontalMovement ){
			newPos.x = transform.position.x;
		}else if( blockVerticalMovement ){
			newPos.y = transform.position.y;
		}
	
		// Routing through CorePlatform keeps the platform's own position in step; writing
		// transform directly would bypass it. The existing z is always kept.
		if(GetComponent<CorePlatform>()==null){
			transform.position = new Vector3(newPos.x, newPos.y, transform.position.z);
		}else{
			GetComponent<CorePlatform>().position = new Vector3(newPos.x, newPos.y, transform.position.z);
		}
	}
}
