/*
 * Spins a target transform while rotatingActivated is set, adding speed times direction degrees
 * per second, passing the angle through WrapRotation and reporting progress across minAngle to
 * maxAngle.
 */
using UnityEngine;

public class RotatingObject : RotatingAbstract
{
    [Tooltip("Rotation is applied to this target transform")]
    public Transform targetTransform; // rotate this transform

    void Update()
    {
        if (rotatingActivated)
        {
            _rotation += speed * Time.deltaTime * direction;

            _rotation = WrapRotation(_rotation);
            
            SetAngle(_rotation);
        }
    }

    public override void SetProgress(float progress)
    {
        // Sets the angle straight from progress without wrapping: minAngle 0, maxAngle 180 and
        // progress 0.25 give 45.
        _rotation = minAngle + (maxAngle - minAngle) * progress;
        targetTransform.rotation = Quaternion.Euler(0, 0, _rotation);
        m_onProgressUpdate.Invoke(progress);
    }

    public override void SetInverseProgress(float progress)
    {
        // Mirrors the range, so 0.25 acts as 0.75.
        SetProgress(1 - progress);
    }
    
    public override void SetAngle(float angle)
    {
        _rotation = WrapRotation(angle);
        targetTransform.rotation = Quaternion.Euler(0, 0, _rotation);
        // If minAngle equals maxAngle there is no range, and the progress reported is 0.
        m_onProgressUpdate.Invoke(maxAngle == minAngle ? 0f : (_rotation - minAngle) / (maxAngle - minAngle));
    }
}
