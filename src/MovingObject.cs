/*
 * Moves targetTransform along the spline once activated, after an optional delay that restarts on
 * each enable. Each Update advances the iterator by speed times deltaTime and detects wraps and
 * ends by comparing with prevperct. It then places the transform, optionally rotates it to the
 * spline normal or mirrors its scale by horizontal direction, and reports progress.
 * MovementFinished stops the updates, and MovementRestart jumps back to offset 0 and reactivates
 * without raising the activation event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MovingObject : MovingAbstract
{
    public Transform targetTransform;


    public bool rotateTransform;

    public float rotateTrasnformAngle;

    public bool flipX;
    public bool flipXOrientation;

    public bool finishOnRestart;

    private Vector3 lastPosition;

    private float elapsedTime;



    private bool wait;


    // Use this for initialization
    protected override void Awake()
    {

        base.Awake();


        // The start offset is applied after base.Awake has created the iterator. lastPosition
        // gives the first flip comparison a baseline.
        m_iter.SetOffsetPercent(startPercentOffset);

        lastPosition = targetTransform.position;


    }

    void OnEnable()
    {

        if(delay <= 0)
        {
            wait = false;
        }
        else
        {
            wait = true;

            // Cancels any pending delay, so re-enabling always restarts the full countdown.
            StopAllCoroutines();
            StartCoroutine(StartOffset(delay));
        }
    }


    IEnumerator StartOffset(float time)
    {
        yield return new WaitForSeconds(time);

        wait = false;

    }
  

    // Update is called once per frame
    void Update()
    {

        if (movementActivated && !wait)
        {
            m_iter.Iterate(speed * Time.deltaTime);

            // Did we wrap around?
            if (m_iter.GetOffsetPercent() < prevperct)
            {
                if (spline.Spline.WrapMode == BaseSpline.SplineWrapMode.Repeat)
                {

                    if (finishOnRestart)
                    {
                        MovementFinished();
                        return;
                    }


                    MovementRepeated();
                }
            }

            // In Once mode the end is reached at exactly 1 when moving forward or 0 when moving
            // backward. MovementFinished clears the activation flag, so this fires once.
            if ((m_iter.GetOffsetPercent() == 1f && speed > 0) || (m_iter.GetOffsetPercent() == 0f && speed < 0))
            {
                if (spline.Spline.WrapMode == BaseSpline.SplineWrapMode.Once)
                {
                    MovementFinished();
                }
            }


            prevperct = m_iter.GetOffsetPercent();


            targetTransform.position = m_iter.GetPosition();

            if (rotateTransform)
                RotateTransform();



            m_onProgressUpdate.Invoke(prevperct);



            if (flipX)
            {
                if (!flipXOrientation)
                {
                    // Without flipXOrientation, scale.x is kept positive while moving right and
                    // negative while moving left, and flipXOrientation inverts that. Frames with
                    // no x change leave the scale unchanged.
                    if ((targetTransform.position.x > lastPosition.x && targetTransform.localScale.x < 0) ||
                       (targetTransform.position.x < lastPosition.x && targetTransform.localScale.x > 0))
                        targetTransform.localScale = new Vector3(-targetTransform.localScale.x, targetTransform.localScale.y, targetTransform.localScale.z);
                }
                else
                {
                    if ((targetTransform.position.x > lastPosition.x && targetTransform.localScale.x > 0) ||
                        (targetTransform.position.x < lastPosition.x && targetTransform.localScale.x < 0))
                        targetTransform.localScale = new Vector3(-targetTransform.localScale.x, targetTransform.localScale.y, targetTransform.localScale.z);
                }
 
            }

            lastPosition = targetTransform.position;
        }
    }

    protected void RotateTransform()
    {
        Vector2 directionVector = m_iter.GetNormal();

        // The normal's angle in degrees plus the configured offset. For example, a normal of (0,
        // 1) gives 90 + rotateTrasnformAngle.
        targetTransform.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(directionVector.y, directionVector.x) * Mathf.Rad2Deg + rotateTrasnformAngle);

    }

    public override void SetProgress(float progress)
    {


        if(m_iter == null)
        {
            // Initialises on demand when SetProgress is called before Awake. This also applies
            // startPercentOffset and, if moveOnAwake is set, activates movement before the
            // requested progress is applied.
            Awake();
        }
        m_iter.SetOffsetPercent(progress);


        targetTransform.position = m_iter.GetPosition();


        if (rotateTransform)
            RotateTransform();


        // Reports the iterator's own value instead of the argument.
        m_onProgressUpdate.Invoke(m_iter.GetOffsetPercent());
    }


    public override void MovementFinished()
    {
        _movementActivated = false;

        base.MovementFinished();
    }

    public override void MovementRestart()
    {
        m_iter.SetOffsetPercent(0);

        targetTransform.position = m_iter.GetPosition();

        // Sets the flag directly, so onActivateMovement is not raised on restart.
        _movementActivated = true;
    }

    public void FinishOnRestart()
    {
        // The next wrap in Repeat mode then ends the movement instead of repeating it.
        finishOnRestart = true;
    }
}
