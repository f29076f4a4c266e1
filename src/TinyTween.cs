using UnityEngine;
using System.Collections.Generic;

// Simple generic tween engine that can JUST handle floats
// Can either play once and eventually stop, loop or pingpong
public class TinyTween {

	private static TinyTweenMotor motor;
	public enum WrapMode { ONCE, LOOP, PING_PONG }
	public delegate void TinyTweenDelegate (TinyTween tween);
	public TinyTweenDelegate OnStart;
	public TinyTweenDelegate OnUpdate;
	public TinyTweenDelegate OnComplete;
	public AnimationCurve easing;
	public float progress;
	public bool unscaledTime;
	public WrapMode wrapMode;
	public bool paused;

	public float duration;
	public int currentLoop = 0;
	public bool rewind = false;
	public float timeScale = 1;
	public bool direction = true;
	public int loops = -1;
	public MonoBehaviour target;

	protected bool _beingDestroyed = false;

	/// <summary>
	/// Registers itself with the shared motor immediately and starts unpaused, so a new tween runs
	/// unless stopped.
	/// </summary>
	public TinyTween( 
		float duration		= 1.0f, 
		AnimationCurve easing= null, 
		WrapMode wrapMode	= WrapMode.ONCE, 
		TinyTweenDelegate OnStart = null, 
		TinyTweenDelegate OnUpdate = null, 
		TinyTweenDelegate OnComplete = null) 
	{
		_beingDestroyed = false;
		this.duration = duration;

		if( easing==null)
			this.easing = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f,1.0f);
		else
			this.easing = easing;

		this.wrapMode	= wrapMode;
		this.OnStart	= OnStart;
		this.OnUpdate	= OnUpdate;
		this.OnComplete = OnComplete;
		Add (this);
	}

	// Convenient methods to get normalizedProgress
	public float normalizedProgress
	{
		get
		{
			// Guards against division by zero; a zero-length tween always reports 0.
			if (duration == 0.0f)
				return 0.0f;

			return progress / duration;
		}
		set
		{
			if( duration==0.0f)
				return;
			
			// E.g. duration 2 and value 0.25 gives progress 0.5.
			this.progress = Mathf.Clamp01 (value) * duration;
		}
	}

	public float easingProgress
	{
		get
		{
			return easing.Evaluate (normalizedProgress);
		}
	}

	public bool beingDestroyed
	{
		get{ return _beingDestroyed; }
	}

	// <summary>
	// Play the tween
	// </summary>
	public void Play ()
	{
		// Play only acts on a paused tween, so OnStart fires once per resume, never on a tween
		// already running.
		if (paused)
		{
			paused = false;
			if( OnStart!=null )
				OnStart (this);
		}
	}

	// <summary>
	// Reset and pause the tween
	// </summary>
	public void Stop ()
	{
		currentLoop = 0;
		progress = 0.0f;
		paused = true;
	}

	// <summary>
	// Restart from beginning
	// </summary>
	public void Restart ()
	{
		Stop ();
		Play ();
	}

	// <summary>
	// Pause the tween
	// </summary>
	public void Pause ()
	{
		paused = true;
	}

	// <summary>
	// This is the update method.
	// It can be called manually ( for example inside an Update() method ), if you dont want to use the embeded updater
	// <summary>
	public void Update ()
	{
		// OnUpdate runs before progress advances, so it sees the previous frame's value; the final
		// value is delivered by AnimationEnded.
		if (this.progress >= 0.0f && direction == true)
		{
			if (OnUpdate != null)
				OnUpdate (this);

			if (unscaledTime == true)
				this.progress += Time.unscaledDeltaTime * this.timeScale;
			else
				this.progress += Time.deltaTime * this.timeScale;

			if (this.progress >= duration)
				AnimationEnded ();
		}
		else if( progress <= duration && this.direction == false)
		{
			if (OnUpdate != null)
				OnUpdate (this);

			if (unscaledTime == true)
				this.progress -= Time.unscaledDeltaTime * this.timeScale;
			else
				this.progress -= Time.deltaTime * this.timeScale;

			if (this.progress <= 0)
				AnimationEnded ();
		}

		
		// LOOP wraps overshoot, e.g. duration 1 and progress 1.2 becomes 0.2; ONCE and PING_PONG
		// clamp to the ends.
		switch( this.wrapMode )
		{
		case WrapMode.ONCE :
			progress = Mathf.Clamp (progress, 0.0f, duration);
			break;
		case WrapMode.LOOP :
			progress = Mathf.Repeat (progress, duration);
			break;
		case WrapMode.PING_PONG:
			progress = Mathf.Clamp (progress, 0.0f, duration);
			break;
		}
	}


	private void AnimationEnded()
	{
		switch( wrapMode )
		{
		case WrapMode.ONCE :
			if (rewind == true)
				Stop ();
			else
				paused = true;

			if( OnUpdate!=null)
				OnUpdate( this );

			if( OnComplete!=null)
				OnComplete( this);				

			break;

		case WrapMode.LOOP :
			
			// loops below 0 repeats forever; otherwise it ends after loops + 1 passes, since
			// currentLoop counts from 0.
			if (loops >= 0 && currentLoop >= loops)
			{
				if (rewind == true)
					Stop ();
				else
				{
					currentLoop = loops;
					paused = true;
				}
				
				if( OnUpdate!=null)
					OnUpdate( this );
				
				if( OnComplete!=null)
					OnComplete( this);
			}
			else
			{
				currentLoop++;
			}
			
			break;

		case WrapMode.PING_PONG:
			
			if (loops >= 0 && currentLoop >= loops)
			{
				if (rewind == true)
					Stop ();
				else
				{
					currentLoop = loops;
					paused = true;
				}
				
				if( OnUpdate!=null)
					OnUpdate( this );
				
				if( OnComplete!=null)
					OnComplete( this);
			}
			else
			{
				// Flipping direction makes the next Update count down from the clamped end, giving
				// the return leg.
				direction = !direction;
				currentLoop++;
			}
			
			break;
		}
	}

	// <summary>
	// Deinit tween (remove from loop)
	// </summary>
	public void Destroy()
	{
		// The flag lets callbacks detect teardown; cleared delegates stop any further calls if
		// Update runs again.
		_beingDestroyed = true;
		Remove (this);
		OnStart		= null;
		OnUpdate	= null;
		OnComplete	= null;
		easing		= null;
		target		= null;
	}

	// <summary>
	// Check if instance is already created
	// </summary>
	private static void Init()
	{
		// One motor object serves every tween; it is created lazily on the first Add.
		if (motor != null)
			return;

		GameObject motorGo = new GameObject();
		motorGo.name = "Tiny Tween";
		motor = motorGo.AddComponent<TinyTweenMotor>();
	}

	// <summary>
	// Add tween to the updater
	// </summary>
	public static TinyTween Add(TinyTween tween)
	{
		if (tween == null)
			return tween;

		Init();

		// Prevents a tween from being updated twice per frame.
		if (!motor.tweens.Contains(tween))
		{
			motor.tweens.Add(tween);
		}

		return tween;
	}

	// <summary>
	// Remove tween from the updater
	// </summary>
	public static TinyTween Remove(TinyTween tween)
	{
		if (tween == null || motor == null)
			return tween;

		if (motor.tweens.Contains(tween))
		{
			motor.tweens.Remove(tween);
		}

		return tween;
	}

	public bool isPlaying
	{
		get { return !paused; }
	}
}
