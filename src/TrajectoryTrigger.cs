/*
 * Tracks one collider against a Bezier spline and raises onProgressChanged with the progress of
 * the closest spline point whenever that value changes. AddTarget and RemoveTarget set or clear
 * the tracked collider, and nothing is reported while none is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class TrajectoryTrigger : MonoBehaviour
{
	[System.Serializable]
	public class ProgressEvent : UnityEvent<float> {}

	public BezierSplineComponent trajectory;

	[SerializeField]
	[FormerlySerializedAs("onProgressChanged")]
	protected ProgressEvent m_onProgressChanged = new ProgressEvent();

	public ProgressEvent onProgressChanged
	{
		get { return m_onProgressChanged; }
		set { m_onProgressChanged = value; }
	}

	protected float progress;
	protected Collider2D _target;
	protected Camera camera;

	public void AddTarget(Collider2D collider) {
		_target = collider;
	}

	public void RemoveTarget() {
		_target = null;
	}

	/// <summary>
	/// Runs in LateUpdate so the target's own Update movement for the frame is already applied.
	/// </summary>
	public void LateUpdate()
	{
		UpdatePosition();
	}

	private void UpdatePosition()
	{
		if (_target == null || trajectory == null) { return; }

		if (camera == null) {
			camera = CameraController.instance.camera;
		}

		Vector3 cameraPosition = camera.transform.position;
		Vector3 target = _target.transform.position;
		float lastProgress = progress;
		trajectory.GetClosestProgress(target, out progress);
		if (lastProgress != progress) {
			m_onProgressChanged.Invoke(progress);
		}
	}
}
