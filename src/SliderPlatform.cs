/*
 * Computes the velocity a platform gives to a character riding it. That velocity is a constant
 * horizontal slide plus either the rigidbody's displacement (when simulated) or the motion of the
 * character's offset from the platform centre as the platform turns from its last to its target
 * rotation.
 */
using UnityEngine;

public class SliderPlatform : CorePlatform {
    public float sliderSpeed;
	public override Vector2 MoveCharacter(CALDAZACharacterController controller, out float controllerAngle)
	{
		controllerAngle = 0;

		float dt = Time.fixedDeltaTime;
		if(!gameObject.activeInHierarchy || affectCharacters == false || dt == 0) return Vector2.zero;

		if (simulate) {
            return (_masterRigidBody.position - _positionBuffer[1])/dt + new Vector2(sliderSpeed, 0f);
		}

        Vector2 offset = controller.position - new Vector2(_moveToPosition.x, _moveToPosition.y);
		float radius =  offset.magnitude;
        float _lastRotationRad = _lastRotation*Mathf.Deg2Rad;
        float _moveToRotationRad = _moveToRotation*Mathf.Deg2Rad;

        Vector2 oldPosition = new Vector2(Mathf.Cos(_lastRotationRad)*radius, Mathf.Sin(_lastRotationRad)*radius);
        Vector2 newPosition = new Vector2(Mathf.Cos(_moveToRotationRad)*radius, Mathf.Sin(_moveToRotationRad)*radius);
		
		// Rotation change per second, in degrees.
		controllerAngle = ( _moveToRotation - _lastRotation) /dt;

		// The offset's movement around the centre is divided by twice the step, then sliderSpeed
		// is added along x.
		return (newPosition - oldPosition)/(dt*2f) + new Vector2(sliderSpeed, 0f);
    }
}
