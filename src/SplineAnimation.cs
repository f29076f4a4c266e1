/*
 * Runs in edit mode as well as play mode. While enabled, it takes control of a `BoundedPlatform`
 * by setting `animationOverride`, then places the platform at the spline point that `progress`
 * selects. A coroutine yields on `WaitForFixedUpdate`, so `LateFixedUpdate` runs after each
 * physics step.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class SplineAnimation : MonoBehaviour
{
    public SplineMovementBounds splineMovementBounds;
    public BoundedPlatform boundedPlatform;

    [Range(0, 1.0f)]
    public float progress = 0.0f;

    protected Vector3 _moveToPosition;

    private Coroutine _lateFixedUpdateRoutine;

    private void OnEnable()
    {
        Activate();
        _lateFixedUpdateRoutine = StartCoroutine(RunLateFixedUpdate());
    }

    private void OnDisable()
    {
        Deactivate();
        if (_lateFixedUpdateRoutine != null)
        {
            StopCoroutine(_lateFixedUpdateRoutine);
            _lateFixedUpdateRoutine = null;
        }
    }

    private IEnumerator RunLateFixedUpdate()
    {
        while(true)
        {
            yield return new WaitForFixedUpdate();
            LateFixedUpdate();
        }
    }

    private void LateFixedUpdate()
    {
        if (splineMovementBounds.iter == null || boundedPlatform == null)
        {
            return;
        }

        // The iterator only moves when `progress` changes, so otherwise the cached target is
        // applied again.
        if (progress != splineMovementBounds.iter.GetOffsetPercent())
        {
            splineMovementBounds.iter.SetOffsetPercent(progress);
            _moveToPosition = splineMovementBounds.iter.GetPosition();
        }
        boundedPlatform.position = _moveToPosition;
    }

    public void Activate()
    {
        boundedPlatform.animationOverride = true;
        // Seeds the target with the platform's current position, so the platform stays put until
        // `progress` first changes.
        _moveToPosition = boundedPlatform.position;
    }

    public void Deactivate()
    {
        boundedPlatform.animationOverride = false;
    }
}
