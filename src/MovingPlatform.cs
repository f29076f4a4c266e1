/*
 * Moves a CorePlatform along a spline through m_iter on each fixed step by speed times the step
 * time. After each step it either finishes, teleports across a wrap of a repeating path, or sets
 * the platform's position. It also supports an optional start delay, a move-to-start mode that
 * runs back to percent 0 over a given time, and flipping a graphics transform's x scale to face
 * the direction of travel. onProgressUpdate receives the percent after each active step and after
 * SetProgress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovingPlatform : MovingAbstract
{
    public CorePlatform targetPlatform;
    public bool teleportChildren = true;
    RigidbodyInterpolation2D lastInterpolation;
	/// <summary>
	/// Stays true until the start delay elapses and blocks movement in FixedUpdate until then.
	/// </summary>
	bool wait;

    public bool flipX;
    public bool flipXOrientation;
    public Transform graphicsTransform;
    Vector3 graphicsLastPosition;

    protected override void Awake()
    {
        base.Awake();

        // Saved so interpolation can be restored after the step that wraps across the path ends.
        lastInterpolation = targetPlatform.masterRigidBody.interpolation;
        // The start offset is applied before prevperct is recorded, so the first step compares
        // against the starting percent.
        m_iter.SetOffsetPercent(startPercentOffset);
        prevperct = m_iter.GetOffsetPercent();

        if (delay <= 0)
        {
            wait = false;
        }
        else
        {
            wait = true;
            StartCoroutine(StartOffset(delay));
        }
    }

    IEnumerator StartOffset(float time)
    {
        yield return new WaitForSeconds(time);
        wait = false;
    }

    void FixedUpdate()
    {
        // In move-to-start mode speed is negative. For example, speed -2 and a step of 0.02 ask
        // for -0.04, but with an offset of 0.03 left, Max clamps the step to -0.03 so the percent
        // lands exactly on 0.
        if (movementActivated && !wait)
        {
            // A move to start ends its last step on the start, so a repeating path does not wrap past it.
            m_iter.Iterate(moveToStart ? Mathf.Max(speed * Time.fixedDeltaTime, -m_iter.GetOffset()) : speed * Time.fixedDeltaTime);

            // don't move if we're not moving
            if (m_iter.GetOffsetPercent() == prevperct)
            {
                // An unchanged percent, for example when speed is zero, ends the movement and
                // skips the rest of the step.
                MovementFinished();
                return;
            }
            else if ((m_iter.GetOffsetPercent() - prevperct) * speed < 0 && spline.Spline.WrapMode == BaseSpline.SplineWrapMode.Repeat)
            {
                // The percent moved against the speed, so the path wrapped from one end to the
                // other; interpolation is off for the jump and the body does not blend across it.
                lastInterpolation = targetPlatform.masterRigidBody.interpolation;
                targetPlatform.masterRigidBody.interpolation = RigidbodyInterpolation2D.None;
                MovementRepeated();
            }
            else
            {
                // On an ordinary step the saved interpolation is restored before the position is
                // set.
                targetPlatform.masterRigidBody.interpolation = lastInterpolation;
                targetPlatform.position = m_iter.GetPosition();
            }

			// Reaching percent 0 ends move-to-start mode, restores the default speed and stops the
			// movement.
			if (moveToStart)
            {
                if (m_iter.GetOffsetPercent() == 0.0f)
                {
                    speed = defaultSpeed;
                    _movementActivated = false;
                    moveToStart = false;
                }
            }

            if (graphicsTransform != null)
            {
                // With flipXOrientation off, moving right makes the x scale positive and moving
                // left makes it negative; turning it on reverses both cases. The scale is left
                // alone when x did not change.
                if (flipX)
                {
                    if(flipXOrientation == false)
                    { 
                        if(graphicsTransform.position.x > graphicsLastPosition.x && graphicsTransform.localScale.x < 0f)
                            graphicsTransform.localScale = new Vector3(-graphicsTransform.localScale.x, graphicsTransform.localScale.y, graphicsTransform.localScale.z);
                        else if (graphicsTransform.position.x < graphicsLastPosition.x && graphicsTransform.localScale.x > 0f)
                            graphicsTransform.localScale = new Vector3(-graphicsTransform.localScale.x, graphicsTransform.localScale.y, graphicsTransform.localScale.z);
                    }
                    else
                    {
                        if (graphicsTransform.position.x > graphicsLastPosition.x && graphicsTransform.localScale.x > 0f)
                            graphicsTransform.localScale = new Vector3(-graphicsTransform.localScale.x, graphicsTransform.localScale.y, graphicsTransform.localScale.z);
                        else if (graphicsTransform.position.x < graphicsLastPosition.x && graphicsTransform.localScale.x < 0f)
                            graphicsTransform.localScale = new Vector3(-graphicsTransform.localScale.x, graphicsTransform.localScale.y, graphicsTransform.localScale.z);
                    }
                }
                
                // Updated on every active step, even when flipX is off, so turning flipX on later
                // compares against a recent position.
                graphicsLastPosition = graphicsTransform.position;
            }

            prevperct = m_iter.GetOffsetPercent();
            m_onProgressUpdate.Invoke(prevperct);
        }
    }

    /// <summary>
    /// Jumps straight to the given percent without teleporting and without checking whether
    /// movement is active. AnimatedPlatforms drives platforms this way on each fixed step.
    /// </summary>
    public override void SetProgress(float progress)
    {
        m_iter.SetOffsetPercent(progress);
        targetPlatform.position = m_iter.GetPosition();
        m_onProgressUpdate.Invoke(m_iter.GetOffsetPercent());
    }

    /// <summary>
    /// Teleports so the platform and, when teleportChildren is set, its children jump across the
    /// wrap instead of travelling across the path.
    /// </summary>
    public override void MovementRepeated()
    {
        targetPlatform.Teleport(m_iter.GetPosition(), teleportChildren);
        base.MovementRepeated();
    }

    /// <summary>
    /// Teleports in place to settle the platform and zeroes the master rigidbody's velocity before
    /// the base deactivation runs.
    /// </summary>
    public override void DeactivateMovement()
    {
        targetPlatform.Teleport(targetPlatform.position, teleportChildren);
        targetPlatform.masterRigidBody.velocity = Vector2.zero;
        base.DeactivateMovement();
    }

	/// <summary>
	/// Clears the platform's velocity and the active flag before the base handling runs.
	/// </summary>
	public override void MovementFinished()
	{
		targetPlatform.velocity = Vector2.zero;
		_movementActivated = false;
		base.MovementFinished();
	}

    /// <summary>
    /// Returns to percent 0 and reactivates movement; speed is not reset here.
    /// </summary>
    public override void MovementRestart()
    {
        m_iter.SetOffsetPercent(0.0f);
        targetPlatform.Teleport(m_iter.GetPosition(), teleportChildren);

        _movementActivated = true;
    }

    /// <summary>
    /// Does nothing when already at percent 0. For example, an offset of 6 and a time of 2 give a
    /// speed of -3, which reaches the start in 2 seconds.
    /// </summary>
    public override void MoveToStart(float time)
    {
        if(m_iter.GetOffsetPercent() > 0.0f)
        {
            moveToStart = true;
            speed = -m_iter.GetOffset() / time;
            _movementActivated = true;
            
        }
    }
}
