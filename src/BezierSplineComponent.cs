/*
 * Wraps a spline stored in this object's local space. World-space queries are converted into local
 * space before they reach the spline, and the closest point is mapped back to world space. Gizmo
 * lines are drawn from a cached array of local points. The cache is rebuilt only when the spline
 * reports a different build number.
 */
using UnityEngine;

public class BezierSplineComponent : MonoBehaviour {

	[SerializeField]
	private BezierSpline m_spline = new BezierSpline();

	public BezierSpline Spline
	{
		get {	return m_spline; }
	}

	private Vector3[] m_drawcache;

	/// <summary>
	/// Starts at -1 so the first draw rebuilds the cache, unless the spline's BuildNum is itself
	/// -1.
	/// </summary>
	private int m_buildnum = -1;

	public float GetClosestPoint(Vector3 point, out Vector3 closestPoint)
	{
		// The distance comes back in local units, so on a scaled transform it differs from the
		// world-space distance.
		float minDist = m_spline.GetClosestPoint(transform.worldToLocalMatrix.MultiplyPoint(point), out closestPoint);
		closestPoint = transform.localToWorldMatrix.MultiplyPoint(closestPoint);

		return minDist;
	}

	public float GetClosestProgress(Vector3 point, out float closestProgress)
	{
		// Only the query point is converted; the distance is returned in local units.
		return m_spline.GetClosestProgress(transform.worldToLocalMatrix.MultiplyPoint(point), out closestProgress);
	}

	private void DrawGizmos(Color color)
	{
		int buildnum = m_spline.BuildNum;
		if (m_spline.GetSegmentCount() > 0)
		{
			if (m_buildnum != buildnum)
			{
				m_drawcache = m_spline.GenerateDrawPoints(16);
				m_buildnum = buildnum;
			}

			if (m_drawcache != null)
			{
				// The cached points are local, so the gizmo matrix maps them into world space.
				Gizmos.matrix = transform.localToWorldMatrix;
				Gizmos.color = color;

				Vector3 prevPoint = Vector3.zero;
				Vector3 point = Vector3.zero;

				for (int i=0;i<m_drawcache.Length;++i)
				{
					point = m_drawcache[i];
					if (i != 0)
					{
						Gizmos.DrawLine(prevPoint, point);
					}

					prevPoint = point;
				}
			}
		}


	}
}
