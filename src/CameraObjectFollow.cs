/*
 * Smooth-damps the camera's X and Y toward a target transform while keeping its Z. It smooth-damps
 * the zoom toward defaultZoom divided by this behaviour's zoom factor. The base offset is removed
 * before smoothing and re-added afterwards, so it never feeds into the damping. ForceUpdate snaps
 * to the target and suspends smoothing for three frames.
 */
using System;
using UnityEngine;

public class CameraObjectFollow : AbstractCameraBehaviour
{
    public Transform target;
    public bool useMaxZoomMultiplier = false;
    public float smoothDampTime = 0.2f;
    public float smoothZoomDampTime = 0.2f;
    [Range(0.1f, 2)]
    public float zoom = 1;
    [Range(0.1f, 2)]
    public float maxZoomMultiplier = 1;

	protected Vector3 _smoothDampVelocity = Vector3.zero;
    protected float _smoothZoomDampVelocity = 0f;

    void Start()
    {
        if (useMaxZoomMultiplier && cameraController.defaultZoomMultiplier > maxZoomMultiplier)
        {
            // For example, zoom 1 with multiplier 1.5 and max 1 becomes 1.5, a tighter
            // orthographic size.
            zoom = (zoom * cameraController.defaultZoomMultiplier) / maxZoomMultiplier;
        }
    }

	public override void Activate()
	{
		base.Activate();

		// Velocities are reset so momentum from an earlier activation does not carry over.
		_smoothDampVelocity = Vector3.zero;
		_smoothZoomDampVelocity = 0;
	}

    public override void LateUpdate()
    {
        base.LateUpdate();

        if (!_active)
            return;

        UpdateCameraPosition();
    }

	public override void ForceUpdate()
	{
        forceUpdateFrame = Time.frameCount;
        if (target == null)
            return;
		camera.transform.position = new Vector3(target.position.x, target.position.y, camera.transform.position.z);
		// Zoom 0.5 doubles the orthographic size; zoom 2 halves it.
		cameraController.zoom = cameraController.defaultZoom / zoom;

		_smoothZoomDampVelocity = 0f;
		_smoothDampVelocity = Vector3.zero;
		_appliedOffset = Vector2.zero;
	}

    private int forceUpdateFrame = 0;

    void UpdateCameraPosition()
    {
        // For three frames after a snap the camera is left exactly where ForceUpdate put it.
        if (Time.frameCount - forceUpdateFrame < 3)
            return;
        if (target == null)
            return;
        Vector3 smoothedPosition = Vector3.SmoothDamp(camera.transform.position - (Vector3)_appliedOffset, target.position, ref _smoothDampVelocity, smoothDampTime);

        // The X/Y is smoothed from the position without last frame's offset but Z is kept from
        // the camera, then the behaviour offset is added.
        _appliedOffset = offset;
        camera.transform.position = new Vector3(smoothedPosition.x, smoothedPosition.y, camera.transform.position.z) + (Vector3)offset;
        cameraController.zoom = Mathf.SmoothDamp(cameraController.zoom, (cameraController.defaultZoom / zoom), ref _smoothZoomDampVelocity,
                                          smoothZoomDampTime);
    }

    public void SetTarget(Transform target)
    {
        this.target = target;
    }
}
