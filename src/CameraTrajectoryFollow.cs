/*
 * Follows the base behaviour's character controller with a horizontal lookahead. The lookahead
 * eases toward +cameraOffset.x or −cameraOffset.x depending on which way the character moves. Axes
 * flagged to move follow the smooth-damped character position. Unflagged axes ease toward the
 * closest point on the trajectory spline to the character. The base offset is stripped before each
 * update and re-added afterwards, and ForceUpdate snaps everything and pauses smoothing for three
 * frames.
 */
using System;
using UnityEngine;

public class CameraTrajectoryFollow : AbstractCameraBehaviour
{
    public BezierSplineComponent trajectory;
    public Vector3 cameraOffset;
    public float smoothDampTime = 0.2f;
    public float smoothZoomDampTime = 0.2f;    
    public float offsetSpeed=1f;    
    [Range(0.1f, 2)]
    public float zoom = 1;
    [Range(0.1f, 2)]
    public float maxZoomMultiplier=1f;
    public bool useMaxZoomMultiplier = false;

    protected Vector3 _smoothDampVelocity;
    protected float _smoothZoomDampVelocity;
    protected Vector3 _lastTargetPosition;

    protected Vector3 _cameraOffset;
    protected Vector3 trajectoryDestination;

    public bool moveAlongX = true;
    public bool moveAlongY = true;

    void Start()
    {
        // Same adjustment as the object follow: for example, 1 × 1.5 / 1 gives zoom 1.5.
        if(useMaxZoomMultiplier && cameraController.defaultZoomMultiplier > maxZoomMultiplier)
        {
            zoom =  (zoom * cameraController.defaultZoomMultiplier) / maxZoomMultiplier;
        }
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
        // The frame is recorded before anything else, so even an early return still pauses
        // smoothing.
        forceUpdateFrame = Time.frameCount;
        base.ForceUpdate();
        if (characterController == null)
            return;

        Vector3 cameraPosition = camera.transform.position;
        Vector3 objectivePosition = characterController.transform.position;

        // The snap keeps the current lookahead, so the position matches what smoothing would
        // settle on.
        cameraPosition = objectivePosition + _cameraOffset;

        Vector3 cameraDestination = camera.transform.position - (Vector3)_appliedOffset;
        if (moveAlongX)
            cameraDestination.x = cameraPosition.x;
        if (moveAlongY)
            cameraDestination.y = cameraPosition.y;

        if (trajectory != null)
        {
            // The spline is queried at the character's position, not the camera's. Locked axes
            // take the result exactly during a snap.
            trajectory.GetClosestPoint(objectivePosition, out trajectoryDestination);

            if (!moveAlongY)
                cameraDestination.y = trajectoryDestination.y;

            if (!moveAlongX)
                cameraDestination.x = trajectoryDestination.x;
        }
                
        camera.transform.position = cameraDestination;
        cameraController.zoom = cameraController.defaultZoom / zoom;

        _smoothDampVelocity = Vector3.zero;
        _smoothZoomDampVelocity = 0f;
        _appliedOffset = Vector2.zero;
    }

    private int forceUpdateFrame = 0;

    void UpdateCameraPosition()
    {
        if (Time.frameCount - forceUpdateFrame < 3)
            return;
        if (characterController == null)
            return;

        Vector3 cameraPosition = camera.transform.position - (Vector3)_appliedOffset;
        Vector3 objectivePosition = characterController.transform.position;
                
        Vector3 velocity = characterController.velocity;
        float velocityThreshold = 0.01f;
        // Within ±0.01 the lookahead is left as it is. The lerp factor deltaTime × offsetSpeed
        // closes about 1.7% of the gap per frame at 60 fps with speed 1.
        if (velocity.x > velocityThreshold)
            _cameraOffset.x = Mathf.Lerp(_cameraOffset.x, cameraOffset.x, Time.deltaTime * offsetSpeed);
        else if (velocity.x < -velocityThreshold)
            _cameraOffset.x = Mathf.Lerp(_cameraOffset.x, cameraOffset.x * -1f, Time.deltaTime * offsetSpeed);
        
        // Z is damped too, but only X and Y are copied into the destination, so the camera keeps
        // its own Z.
        cameraPosition = Vector3.SmoothDamp(cameraPosition, objectivePosition + _cameraOffset, ref _smoothDampVelocity, smoothDampTime);

        // Starting from the unoffset camera position keeps Z and the current value of any locked
        // axis.
        Vector3 cameraDestination = camera.transform.position - (Vector3)_appliedOffset;
        if (moveAlongX)
            cameraDestination.x = cameraPosition.x;
        if (moveAlongY)
            cameraDestination.y = cameraPosition.y;

        if (trajectory != null)
        {
            trajectory.GetClosestPoint(objectivePosition, out trajectoryDestination);

            // Locked axes ease toward the spline point at the same rate as the lookahead instead
            // of snapping.
            if (!moveAlongY)
                cameraDestination.y = Mathf.Lerp(cameraDestination.y, trajectoryDestination.y, Time.deltaTime * offsetSpeed);

            if (!moveAlongX)
                cameraDestination.x = Mathf.Lerp(cameraDestination.x, trajectoryDestination.x, Time.deltaTime * offsetSpeed);
        }
        
        // The offset is stored so the next update can strip it before damping.
        _appliedOffset = offset;
        camera.transform.position = cameraDestination + (Vector3)offset;

        cameraController.zoom = Mathf.SmoothDamp(cameraController.zoom, (cameraController.defaultZoom / zoom), ref _smoothZoomDampVelocity,
                                                 smoothZoomDampTime);
    }
}
