/*
 * Base for camera behaviours that a CameraController switches on and off. Activate and Deactivate
 * keep _active and the component's enabled state equal, and the character and camera properties
 * read through the assigned controller, returning null until one is set.
 */
using UnityEngine;

public abstract class AbstractCameraBehaviour : MonoBehaviour {

	public CALDAZACharacterController characterController {
		get {
			if (cameraController == null) {
				return null;
			}
			return cameraController.character;
		}
	}

	public Camera camera {
		get {
			if (cameraController == null) {
				return null;
			}
			return cameraController.camera;
		}
	}

	[HideInInspector]
	public CameraController cameraController;

	protected bool _active;
	public bool active { get {return _active;}}

	[HideInInspector]
	public Vector2 offset;

	// The offset added to the camera in the last frame, taken off again before the next move.
	protected Vector2 _appliedOffset;

	public virtual void Activate () {
		if (_active) {
			return;
		}
		// Activating clears both the requested and the applied offset, so no shift left over from
		// an earlier activation carries into the new one.
		_active = enabled = true;

		offset = _appliedOffset = Vector2.zero;
	}

	public virtual void Deactivate () {
		if (!_active) {
			return;
		}
		_active = enabled = false;
	}

	public virtual void Awake () {
		enabled = _active;
	}

	public virtual void LateUpdate() {
		if (!_active) {
			enabled = _active;
		}
	}
	
	public virtual void ForceUpdate () {
	}
}
