using UnityEngine;


public class RotationPlatform : RotatingAbstract
{
    /// <summary>
    /// Rotation is applied to this target platform
    /// </summary>
    [Tooltip("Rotation is applied to this target platform")]
    public CorePlatform targetPlatform;
    
	public RotationPlatform() : base() {
	}

    void FixedUpdate()
    {
        if (rotatingActivated)
        {
            // The angle advances by speed in units per second, scaled by direction, which pingPong
            // flips.
            _rotation += speed * Time.fixedDeltaTime * direction;
            _rotation = WrapRotation(_rotation);
			SetAngle(_rotation);
        }
    }

	public override void SetProgress(float progress) {
		// Maps progress 0..1 linearly, so 0.5 with a min of 0 and a max of 90 gives 45. The result
		// skips WrapRotation, so progress outside 0..1 gives an angle outside the limits.
		_rotation = minAngle + (maxAngle - minAngle)*progress;

		// apply new progress
		targetPlatform.rotation = _rotation;
        m_onProgressUpdate.Invoke(progress);
	}

	public override void SetInverseProgress(float progress) {
		SetProgress(1f - progress);
	}

	public override void SetAngle(float angle)
	{
        _rotation = WrapRotation(angle);

		// apply new angle
		targetPlatform.rotation = _rotation;
        // Reports the angle as a 0..1 fraction of the limits; if minAngle equals maxAngle there is
        // no range and it reports 0.
        m_onProgressUpdate.Invoke(maxAngle == minAngle ? 0f : (_rotation - minAngle)/(maxAngle - minAngle));
	}
}
