using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

/// <summary>
/// Moves a CorePlatform toward target each physics step, firing start, moving and arrival events;
/// the platform, not this transform, is what gets moved.
/// </summary>
public class MovePlatformToPosition : MonoBehaviour {

	[System.Serializable]
	public class TriggerEvent : UnityEvent {}

	public Transform target; // This is the position we want to reach
	public bool moving; // Initial moving state
	public float speed = 1f; // Movement speed

	
	public CorePlatform platform;

	public bool blockHorizontalMovement; // Set true if we don't want to move in horizontal
	public bool blockVerticalMovement; // Set true if we don't want to move in vertical

	// Flag to know if the platform has started moving again, because it was stopped
	private bool startedMoving;
	
	// Flag to know if the platform has stopped moving, because it reached the target
	private bool stoppedMoving;
	
	protected bool _canMove = true;
	public bool canMove
	{
		get { return _canMove; }
	}

	[FormerlySerializedAs("onStartMoving")]
	[SerializeField]
	protected TriggerEvent m_onStartMoving = new TriggerEvent();
	/// Sending an event when the platform starts moving, only on the first frame
	public TriggerEvent onStartMoving { get { return m_onStartMoving; } set { m_onStartMoving = value; } }
	
	[FormerlySerializedAs("onMoving")]
	[SerializeField]
	protected TriggerEvent m_onMoving = new TriggerEvent();
	public TriggerEvent onMoving { get { return m_onMoving; } set { m_onMoving = value; } }
	
	[FormerlySerializedAs("onTargetReached")]
	[SerializeField]
	protected TriggerEvent m_onTargetReached = new TriggerEvent();
	public TriggerEvent onTargetReached { get { return m_onTargetReached; } set { m_onTargetReached = value; } }


	void OnEnable() {
		startedMoving = false;
	}

	void FixedUpdate(){				
		updatePosition();
	}

	private void updatePosition()
	{
		// Set false by StopMoving or Moving(false); while false nothing moves and no event fires,
		// even if target changes.
		if (!_canMove) return;

		if (target == null)
		{
			moving = false;
			return;
		}

		// Limit the distance because otherwise it can vibrate
		if (Vector2.Distance (platform.position, target.position) < 0.01f) {
			
			// Don't invoke the event if the platform didn't move at all
			if (moving)
				m_onTargetReached.Invoke ();
			
			moving = false;
			startedMoving = false;
			return;
		}

		// startedMoving resets on arrival, OnEnable, StartMoving and StopMoving, so onStartMoving
		// fires once per leg of travel.
		if(!startedMoving)
		{
			m_onStartMoving.Invoke();
			startedMoving = true;
		}

		m_onMoving.Invoke ();
		moving = true;

		// From the current position, move to the target position, with a max deltaDistance
		Vector2 newPos = Vector2.MoveTowards(platform.position, target.position, speed * Time.fixedDeltaTime);
	
		// Block movement for horizontal or vertical movements
		if( blockHorizontalMovement && blockVerticalMovement ){
			// Stay in place
			newPos = platform.position;
		}else if( blockHorizontalMovement ){
			newPos.x = platform.position.x;
		}else if( blockVerticalMovement ){
			newPos.y = platform.position.y;
		}

		// Uses fixedDeltaTime because this runs in FixedUpdate; speed is units per second, e.g.
		// speed 2 at a 0.02 s step moves 0.04 units.
		platform.position = new Vector2(newPos.x, newPos.y);
	}

	public void StartMoving()
	{
		Moving (true);
		// Clearing after Moving(true) makes the next step fire onStartMoving again even if the
		// platform was mid-travel.
		startedMoving = false;
	}
	
	public void StopMoving()
	{
		Moving (false);
		startedMoving = false;
	}

	public void Moving (bool value)
	{
		moving = value;
		_canMove = value;		
	}
}
