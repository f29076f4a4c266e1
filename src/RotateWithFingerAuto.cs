/*
 * Extends RotateWithFinger with an automatic spin of autoSpeed degrees per second while pointerId
 * holds int.MinValue, clamped to the base angle limits. onSpringHit fires when the rotation has
 * first moved springTolerance of the range away from the limit autoSpeed drives toward, then comes
 * back within half a degree of it. Dragging disarms a pending spring.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;

public class RotateWithFingerAuto : RotateWithFinger
{
	public float autoSpeed;
	
	private bool springRunning;

	[Range(0, 1)]
	public float springTolerance = 0.5f;

	[System.Serializable]
	public class TriggerEvent : UnityEvent
	{
		public TriggerEvent ()
		{
		}
	}

	[UnityEngine.Serialization.FormerlySerializedAs("onSpringHit")]
	[SerializeField]
	protected TriggerEvent m_onSpringHit = new TriggerEvent ();
	public TriggerEvent onSpringHit {
		get { return m_onSpringHit; }
		set { m_onSpringHit = value; }
	}
	
	public override void OnDrag(PointerEventData eventData)
	{
		base.OnDrag (eventData);
		
		// Disarmed by dragging, the spring re-arms only on a later frame where rotation is past
		// the tolerance point.
		springRunning = false;
	}

	protected override void Update()
	{
		if (pointerId == int.MinValue)
		{
			_directionAngle += autoSpeed * Time.deltaTime;
		}

		// Clamping happens here because autoSpeed can push past the limits, before base.Update
		// uses the angle.
		if (limitMinAngle && _directionAngle < minAngle + initialAngle)
		{
			_directionAngle = minAngle + initialAngle;
		}

		if (limitMaxAngle && _directionAngle > maxAngle + initialAngle)
		{
			_directionAngle = maxAngle + initialAngle;
		}

		// With min 0, max 90 and springTolerance 0.5, tolerance is 45. With negative autoSpeed the
		// spring arms once rotation reaches 45, and it hits when rotation is back within 0.5 of 0.
		float tolerance = (maxAngle - minAngle) * springTolerance;

		if (autoSpeed < 0)
		{
			if (!springRunning && _rotation >= minAngle + tolerance)
			{
				springRunning = true;
			}

			if (Mathf.Abs(_rotation - minAngle) <= 0.5f && springRunning)
			{
				SpringHit();
			}
		}
		else
		{
			if (!springRunning && _rotation <= maxAngle - tolerance)
			{
				springRunning = true;
			}

			if (Mathf.Abs(_rotation - maxAngle) <= 0.5f && springRunning)
			{
				SpringHit();
			}
		}

		base.Update ();
	}

	void SpringHit ()
	{
		springRunning = false;
		m_onSpringHit.Invoke ();
	}

}
