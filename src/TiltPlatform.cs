using UnityEngine;

/// <summary>
/// Tilts toward whichever side characters stand on, keeps drifting for delay seconds after they
/// leave, then eases back to 0.
/// </summary>
public class TiltPlatform: CorePlatform {
	private float lastStanding;
	public float tiltSpeed;
	public float maxTiltSpeed = 10f;
	public float characterTiltForce = 10f;
	public float tiltDecelerationrate = 0.135f;
	public Vector2 tiltRotationOffset = Vector2.zero;
	
	public bool limitMinAngle = false;
	public float minAngle = 0;
	public bool limitMaxAngle = false;
	public float maxAngle = 0;
	
	public float returnSpeed = 0.05f;
	public float delay = 0.6f;

	protected override void FixedUpdate()
	{
        Vector2 rotationPoint = _masterRigidBody.GetRelativePoint(tiltRotationOffset);
		float platformAngle = rotation;
		for(int i = 0; i < characters.Count; i++)
		{
			CALDAZACharacterController character = characters[i];
            // Characters within 0.5 units of the pivot weaken the accumulated tilt, and one on the
            // pivot stops it completely.
            float forceFactor = Mathf.Clamp01(Vector2.Distance(rotationPoint, character.position) * 2);
			if(character.position.x < rotationPoint.x)
			{
				tiltSpeed += characterTiltForce;
			}
			else
			{
				tiltSpeed += -characterTiltForce;
			}

			// This scales the total so far, not just this character's share, so the order of
			// characters changes the result.
			tiltSpeed *= forceFactor;
		}
		
		// Return
		if(characters.Count > 0 || returnSpeed == 0) {
			// Free fall
			tiltSpeed *= Mathf.Pow(tiltDecelerationrate, Time.fixedDeltaTime);
			
			tiltSpeed = Mathf.Clamp(tiltSpeed, -maxTiltSpeed, maxTiltSpeed);

			// Time.deltaTime inside FixedUpdate equals the fixed step.
			platformAngle += tiltSpeed * Time.deltaTime;
			
			// Keep track when we last hit a character, so we can continue to tilt for a while longer
			lastStanding = Time.time;
		} else if(Time.time - lastStanding < delay) {
			
			tiltSpeed *= Mathf.Pow(tiltDecelerationrate, Time.fixedDeltaTime);
			tiltSpeed = Mathf.Clamp(tiltSpeed, -maxTiltSpeed, maxTiltSpeed);
			platformAngle += tiltSpeed * Time.deltaTime;
		
		} else {
			// Return to rest angle
            platformAngle = Mathf.Lerp(platformAngle, 0, returnSpeed);
		}
		
		// Clamp rotation
    	if(limitMinAngle) {
    		// Each bound applies only when its own limit is set.
    		platformAngle = Mathf.Max(platformAngle, minAngle);
    	}
    	if(limitMaxAngle) {
    		platformAngle = Mathf.Min(platformAngle, maxAngle);
    	}
    
    	// Apply rotation
    	rotation = platformAngle;

		base.FixedUpdate();
	}
}
