/*
 * Turns a tree into a tap target that chops and then falls. Each accepted left-button press, or
 * drag over the tree, plays a short chop tween on one shared TinyTween. The tap that reaches
 * tapTimes chains a second, longer fall tween. Setting state reconfigures that tween's duration
 * and easing, so state must be assigned before Restart. OnTweenUpdate turns eased progress into a
 * Z rotation of treeTransform. onChop, onFallStart and onFallComplete mark the stages, and Reset
 * returns the tree to upright, untapped CHOP.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Serialization;

[SelectionBase]
public class FallingTree : UIBehaviour, IPointerDownHandler, IPointerEnterHandler
{
	public enum TreeState
	{
		NONE = 0,
		CHOP = 1,
		FALL = 2,
	};

	[System.Serializable]
	public class TriggerEvent : UnityEvent
	{
		public TriggerEvent ()
		{
		}
	}

	public InteractionHint interactionHint;

	public AnimationCurve chopAnimation = AnimationCurve.EaseInOut (0, 0, 1, 1f);
	public float chopDuration = 0.25f;

	public AnimationCurve fallAnimation = AnimationCurve.Linear (0, 0, 1, 1f);
	public float fallDuration = 3.0f;

	public int tapTimes = 3;

	public bool tapable = true;

	/// <summary>
	/// Backing field for state; write through the property so the tween is reconfigured.
	/// </summary>
	protected TreeState _state;

	public bool invert;

	[UnityEngine.Serialization.FormerlySerializedAs("onChop")]
	[SerializeField]
	protected TriggerEvent m_onChop = new TriggerEvent ();
	[UnityEngine.Serialization.FormerlySerializedAs("onFallStart")]
	[SerializeField]
	protected TriggerEvent m_onFallStart = new TriggerEvent ();
	[UnityEngine.Serialization.FormerlySerializedAs("onFallComplete")]
	[SerializeField]
	protected TriggerEvent m_onFallComplete = new TriggerEvent ();

	public Transform treeTransform;
	public Collider2D treeCollider;

	protected TinyTween tween;

	/// <summary>
	/// Accepted taps since Reset, compared against tapTimes in Tap.
	/// </summary>
	protected int currentTapTime;

	/// <summary>
	/// Set when the fall tween starts in OnTweenComplete, not when it ends.
	/// </summary>
	protected bool _completed;

	public bool completed
	{
		get { return _completed; }
	}

	public TreeState state
	{
		get { return _state; }
		// Assigning any value, even the current one, reruns SetTweener, which also creates the
		// tween on first use.
		set 
		{ 
			_state = value;
			SetTweener();
		}
	}

	public TriggerEvent onChop
	{
		get { return m_onChop; }
		set { m_onChop = value; }
	}
	
	public TriggerEvent onFallStart
	{
		get { return m_onFallStart; }
		set { m_onFallStart = value; }
	}
	
	public TriggerEvent onFallComplete
	{
		get { return m_onFallComplete; }
		set { m_onFallComplete = value; }
	}

	protected override void Awake ()
	{
		base.Awake ();

		// Reset assigns state, which runs SetTweener, so the tween exists before Reset clears its
		// OnComplete. This call then only reapplies the CHOP settings.
		Reset();

		SetTweener();
	}

	protected override void OnEnable ()
	{
		base.OnEnable ();
	}

	protected void Reset ()
	{
		base.Awake ();

		if (interactionHint != null)
		{
			interactionHint.Reset(true);
		}

		tapable = true;

		currentTapTime = 0;

		if (treeTransform != null)
		{
			// Upright pose. OnTweenUpdate writes absolute rotations, so nothing accumulates
			// between taps.
			treeTransform.localRotation = Quaternion.Euler (0, 0, 0);
		}

		state = TreeState.CHOP;
		tween.OnComplete = null;

		_completed = false;
	}
	
	protected override void OnDestroy ()
	{
		base.OnDestroy ();

		if (tween != null)
		{
			tween.Destroy();
			tween = null;
		}
	}
	
	public void OnPointerDown (PointerEventData eventData)
	{
		if (!IsActive () || !tapable || eventData.button != PointerEventData.InputButton.Left)
		{
			return;
		}

		Tap();
	}

	public void OnPointerEnter (PointerEventData eventData)
	{
		// Drag-over chopping: entering the tree while the primary mouse button is held counts as a
		// tap.
		if (!IsActive () || !tapable || eventData.button != PointerEventData.InputButton.Left || !Input.GetMouseButton(0))
		{
			return;
		}
		
		Tap();
	}
	
	private void Tap ()
	{
		// Taps while a chop or fall tween plays are ignored, so quick taps are not counted twice.
		// After tapTimes taps nothing more is accepted.
		if (!tween.isPlaying && currentTapTime < tapTimes)
		{
			state = TreeState.CHOP;
			
			currentTapTime ++;

			if (interactionHint != null)
			{
				interactionHint.Reset(true);
			}
			
			m_onChop.Invoke ();
			
			// With tapTimes 3, taps one and two clear OnComplete, so the chop just ends. Tap three
			// hooks OnTweenComplete, disables tapping and fires onFallStart before the final chop
			// plays.
			if (currentTapTime == tapTimes)
			{
				tween.OnComplete = OnTweenComplete;
				tapable = false;

				if (interactionHint != null)
				{
					interactionHint.Stop();
				}

				m_onFallStart.Invoke();
			}
			else
			{
				tween.OnComplete = null;
			}
			
			// Replays with the CHOP duration and easing set by the state assignment above.
			tween.Restart();
		}
	}

	private void SetTweener ()
	{
		if (tween == null)
		{
			// Created stopped with a placeholder 1 second duration; the switch below overwrites
			// duration and easing. NONE leaves the previous settings in place.
			tween = new TinyTween (1.0f, null, TinyTween.WrapMode.ONCE, null, OnTweenUpdate, null);
			
			tween.Stop();
			tween.target = this;
		}

		switch (_state)
		{
			case TreeState.CHOP:
			{
				tween.duration = chopDuration;
				tween.easing = chopAnimation;
				
				// The collider is off during both chop and fall and is re-enabled only in
				// OnTreeFallComplete.
				if (treeCollider != null)
					treeCollider.enabled = false;
			}
				break;
			case TreeState.FALL:
			{
				tween.duration = fallDuration;
				tween.easing = fallAnimation;
				
				if (treeCollider != null)
				{
					treeCollider.enabled = false;
				}
			}
				break;
		}
	}
	
	private void OnTweenUpdate (TinyTween tween)
	{
		// Eased progress is used directly as degrees; invert mirrors the tilt direction.
		float degree = tween.easingProgress;
		
		if (invert)
		{
			degree *= -1;
		}
		
		treeTransform.localRotation = Quaternion.Euler (0, 0, degree);
	}
	
	private void OnTweenComplete (TinyTween tween)
	{
		// Switches the same tween to fall settings and restarts it from inside its own completion
		// callback. OnComplete is replaced first, so the fall's end goes to OnTreeFallComplete
		// instead of looping back here.
		state = TreeState.FALL;
		
		tween.OnComplete = OnTreeFallComplete;
		tween.Restart();

		_completed = true;
	}
	
	private void OnTreeFallComplete (TinyTween tween)
	{
		// Cleared so a later restart of the tween does not fire onFallComplete again.
		tween.OnComplete = null;
		
		if (treeCollider != null)
		{
			treeCollider.enabled = true;
		}
		
		m_onFallComplete.Invoke ();
	}
}
