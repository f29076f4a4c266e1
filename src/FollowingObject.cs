using UnityEngine;

/// <summary>
/// Ex: Bee. 
/// Responsible to follow a certain object.
/// </summary>
public class FollowingObject : MovingAbstract
{
	

	public Transform targetTransform;

	/// <summary>
	/// Responsible to tell for where the Bee goes to. 
	/// </summary>
	public Transform followTarget;
	protected Vector3 targetTransformScale;
	
	protected override void Awake ()
	{
		base.Awake ();
		// Starts at startPercentOffset along the spline.
		m_iter.SetOffsetPercent(startPercentOffset);
		// Original scale kept so only the sign of x flips with facing.
		targetTransformScale = targetTransform.localScale;
	}
	
	void Update ()
	{
		if (movementActivated && followTarget != null)
		{
			float targetPercent;
			spline.GetClosestProgress(followTarget.position, out targetPercent);
			// Signed gap to the spline point closest to the target. The step is proportional to
			// it, so the follower slows as it closes in. A zero gap keeps the positive facing.
			float followDir = targetPercent - m_iter.GetOffsetPercent();
			targetTransform.localScale = new Vector3(targetTransformScale.x * Mathf.Sign(followDir), targetTransformScale.y, targetTransformScale.z);
			m_iter.Iterate(speed * Time.deltaTime * followDir);
			
			// A drop in progress while moving forward on a repeating spline is taken as wrapping past the end.
			if (followDir > 0 && m_iter.GetOffsetPercent() < prevperct && spline.Spline.WrapMode == BaseSpline.SplineWrapMode.Repeat)
			{
				MovementRepeated();
			}
			
			// Fires on every frame that progress stays unchanged, not just once.
			if (m_iter.GetOffsetPercent() == prevperct)
			{
				MovementFinished();
			}
			
			prevperct = m_iter.GetOffsetPercent();
			targetTransform.position = m_iter.GetPosition();
			
			m_onProgressUpdate.Invoke(prevperct);
		}
	}
	
	/// <summary>
	/// Sets the new follow target.
	/// </summary>
	public void SetFollowTarget(Transform target)
	{
		followTarget = target;
	}

	public void SetFollowTarget(Collider2D target)
	{
		// target must be non-null; its transform is read directly.
		followTarget = target.transform;
	}

	/// <summary>
	/// Jumps and notifies without changing facing or prevperct.
	/// </summary>
	public override void SetProgress(float progress)
	{
		m_iter.SetOffsetPercent(progress);
		targetTransform.position = m_iter.GetPosition();
		m_onProgressUpdate.Invoke(m_iter.GetOffsetPercent());
	}
}
