/*
 * Checks each frame whether every circle sits within its deviation of its destination angle. When
 * all do, the circles are locked and rotated exactly onto their targets. onComplete then fires
 * once and the component disables itself. Reading MathCirclesItem.isMatchingAngle also raises that
 * item's match and mismatch transition events.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;
using UnityEngine.Events;

[System.Serializable]
public class MathCirclesItem
{
	public RotateWithFinger circle;
	public float destinationAngle;
	
	public float deviationAngle = 10;

	protected bool _isMatching;
	
	/// <summary>
	/// Fires onMatch or onMismatch only when the result differs from the previous read. _isMatching
	/// starts false, so the first matching read fires onMatch.
	/// </summary>
	public bool isMatchingAngle
	{
		get 
		{
			// PingPong folds the absolute difference into 0..180. With destination 90, a rotation
			// of 445 gives a difference of 355, which folds to 5 and matches within the default
			// 10.
			bool isMatching = Mathf.PingPong(Mathf.Abs(circle._rotation - destinationAngle), 180) <= deviationAngle;

			if (_isMatching != isMatching)
			{
				_isMatching = isMatching;

				if (_isMatching)
				{
					m_onMatch.Invoke();
				}
				else
				{
					m_onMismatch.Invoke();
				}
			}

			return isMatching;
		}
	}

	[UnityEngine.Serialization.FormerlySerializedAs("onMatch")]
	[SerializeField]
	protected UnityEvent m_onMatch = new UnityEvent();

	public UnityEvent onMatch
	{
		get { return m_onMatch; }
		set { m_onMatch = value; }
	}

	[UnityEngine.Serialization.FormerlySerializedAs("onMismatch")]
	[SerializeField]
	protected UnityEvent m_onMismatch = new UnityEvent();
	
	public UnityEvent onMismatch
	{
		get { return m_onMismatch; }
		set { m_onMismatch = value; }
	}

}

[SelectionBase]
public class MatchCircles : UIBehaviour
{
	[System.Serializable]
	public class OnCompleteEvent : UnityEvent
	{
		public OnCompleteEvent ()
		{
		}
	}

	public MathCirclesItem[] circles;
	
	[UnityEngine.Serialization.FormerlySerializedAs("onComplete")]
	[SerializeField]
	protected OnCompleteEvent m_onComplete = new OnCompleteEvent();

	protected MatchCircles() {}

	public OnCompleteEvent onComplete
	{
		get { return m_onComplete; }
		set { m_onComplete = value; }
	}
	
	void Update ()
	{
		bool allMatching = true;
		for (int i = 0; i < circles.Length; i ++)
		{
			if (!circles[i].isMatchingAngle)
			{
				allMatching = false;
			}
		}
		
		if (allMatching)
		{
			for (int i = 0; i < circles.Length; i ++)
			{
				circles[i].circle.moveable = false;
				// Keeps the nearest whole turn: rotation 725 with destination 0 gives
				// round(2.01)*360 = 720, so the circle settles at 720 instead of spinning back to
				// 0.
				circles[i].circle.RotateTo(Mathf.RoundToInt(circles[i].circle._rotation / 360f) * 360 + circles[i].destinationAngle);
			}
			
			m_onComplete.Invoke();

			// Disabling stops Update, so onComplete fires only once.
			enabled = false;
		}
	}
}
