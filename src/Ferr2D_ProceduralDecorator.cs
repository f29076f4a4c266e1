/*
 * Scatters this component's child objects along the edges of a Ferr2D terrain path. Regenerate
 * sorts each path edge into top, bottom, left or right by the direction of its normal. It then
 * gives each child a progress value from its order among the children, and maps that value onto a
 * side by spawn weight and onto a point along that side's length. Position, rotation, scale and
 * offset come from Unity's global random generator, reseeded per child so a given seed and child
 * always give the same placement; the previous seed is restored at the end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Ferr2D_ProceduralDecorator : MonoBehaviour
{
	/// <summary>
	/// Edge between two consecutive raw path vertices, kept as their indices into the vertex list
	/// plus the edge length so side totals and walks need no recomputation.
	/// </summary>
	protected struct Segment2D
	{
		public int startIndex;

		public int endIndex;

		public float length;

		public Segment2D(int startIndex, int endIndex, float length)
		{
			this.startIndex = startIndex;
			this.endIndex = endIndex;
			this.length = length;
		}
	}

	private const float PI_025 = (float)Math.PI / 4f;

	private const float PI_05 = (float)Math.PI / 2f;

	public Ferr2DT_PathTerrain terrain;

	/// <summary>
	/// How far each child's rotation is blended from upright toward the edge normal; a value
	/// between min and max is drawn per child.
	/// </summary>
	[Range(0f, 1f)]
	public float alignToNormalMin;

	[Range(0f, 1f)]
	public float alignToNormalMax;

	[Range(0f, 1f)]
	public float positionScatter = 1f;

	[Range(0f, 1f)]
	public float rotationScatter = 1f;

	[Range(0f, 1f)]
	public float scaleScatter = 1f;

	public Vector2 localOffsetMin;

	public Vector2 localOffsetMax;

	public float localRotationMin = 180f;

	public float localRotationMax = 180f;

	public float localScaleMin = 0.5f;

	public float localScaleMax = 1f;

	/// <summary>
	/// Relative weights for how many children go on each side; Regenerate divides each by their
	/// sum, so only ratios matter, and all zero puts every child on no side.
	/// </summary>
	[Range(0f, 1f)]
	public float spawnTop;

	[Range(0f, 1f)]
	public float spawnBottom;

	[Range(0f, 1f)]
	public float spawnLeft;

	[Range(0f, 1f)]
	public float spawnRight;

	/// <summary>
	/// Added to each child's instance ID to seed that child's random draws.
	/// </summary>
	public int seed;

	public void Regenerate()
	{
		if (terrain != null && terrain.Path != null)
		{
			List<Vector2> vertsRaw = terrain.Path.GetVertsRaw();
			List<Segment2D> topSegments = new List<Segment2D>();
			float topLength = 0f;
			List<Segment2D> leftSegments = new List<Segment2D>();
			float leftLength = 0f;
			List<Segment2D> rightSegments = new List<Segment2D>();
			float rightLength = 0f;
			List<Segment2D> bottomSegments = new List<Segment2D>();
			float bottomLength = 0f;
			for (int i = 1; i < vertsRaw.Count; i++)
			{
				// Crossing the edge direction with forward turns (x, y) into (y, -x), and its
				// angle is rounded to the nearest 90 degrees: vertices (0,0) then (1,0) give edge
				// (-1,0), normal (0,1), 90 degrees, a top edge. Any other snapped value, including
				// 0 from a zero-length edge, goes into the right list.
				Vector2 edge = vertsRaw[i - 1] - vertsRaw[i];
				float magnitude = edge.magnitude;
				Vector2 normal;
				if (magnitude != 0f)
				{
					normal.x = edge.x / magnitude;
					normal.y = edge.y / magnitude;
				}
				else
				{
					normal = Vector2.zero;
				}
				normal = Vector3.Cross(normal, Vector3.forward);
				float angle = Mathf.Atan2(normal.y, normal.x);
				float snapped;
				if (angle != 0f)
				{
					snapped = Mathf.Round(angle / PI_05) * PI_05;
				}
				else
				{
					snapped = angle;
				}
				snapped *= Mathf.Rad2Deg;
				if (snapped == 90f)
				{
					topSegments.Add(new Segment2D(i - 1, i, magnitude));
					topLength += magnitude;
				}
				else if (snapped == 180f)
				{
					leftSegments.Add(new Segment2D(i - 1, i, magnitude));
					leftLength += magnitude;
				}
				else if (snapped == -90f)
				{
					bottomSegments.Add(new Segment2D(i - 1, i, magnitude));
					bottomLength += magnitude;
				}
				else
				{
					rightSegments.Add(new Segment2D(i - 1, i, magnitude));
					rightLength += magnitude;
				}
			}
			int lastTop = topSegments.Count - 1;
			int lastLeft = leftSegments.Count - 1;
			int lastRight = rightSegments.Count - 1;
			int lastBottom = bottomSegments.Count - 1;
			float progress = 0f;
			float placedCount = 0f;
			float lastChildIndex = transform.childCount - 1;
			float spawnTotal = spawnTop + spawnBottom + spawnLeft + spawnRight;
			float topEnd = 0f;
			float bottomEnd = 0f;
			float leftEnd = 0f;
			float rightEnd = 0f;
			// Turns the weights into cumulative bounds on [0,1]: top 1, bottom 0, left 0.5, right
			// 0.5 give ends 0.5, 0.5, 0.75, 1, so progress up to 0.5 is top, up to 0.75 is left
			// and up to 1 is right.
			if (spawnTotal != 0f)
			{
				topEnd = spawnTop / spawnTotal;
				bottomEnd = topEnd + spawnBottom / spawnTotal;
				leftEnd = bottomEnd + spawnLeft / spawnTotal;
				rightEnd = leftEnd + spawnRight / spawnTotal;
			}
			Matrix4x4 rotationMatrix;
			// segment and segmentPercent live outside the loop, so a child matching no side is
			// still placed with the last chosen segment, or the segment 0 to 0 before any is
			// chosen.
			float segmentPercent = 0f;
			Segment2D segment = default(Segment2D);
			int oldSeed = UnityEngine.Random.seed;
			foreach (Transform child in transform)
			{
				if (child != null)
				{
					// Children are spread evenly by order: five non-null children get progress 0,
					// 0.25, 0.5, 0.75, 1. Progress 0 is accepted by no side, and a lone child
					// stays at 0.
					if (lastChildIndex > 0f)
					{
						progress = placedCount / lastChildIndex;
					}
					// Seeding per child makes its draws independent of how many children came
					// before it.
					UnityEngine.Random.seed = child.GetInstanceID() + this.seed;
					if (!child.gameObject.activeSelf)
					{
						child.gameObject.SetActive(true);
					}
					// Walks the side's segments to the one that contains the target distance;
					// segmentPercent is the fraction left from the target to that segment's end.
					// Lengths 2 and 3 with target 4 pick the second segment, with (5 - 4) / 3 =
					// 0.333.
					if (progress != 0f && progress <= topEnd && lastTop >= 0)
					{
						float traveled = 0f;
						float target = topLength * Mathf.Clamp01(progress / topEnd);
						for (int k = 0; k <= lastTop; k++)
						{
							if (traveled + topSegments[k].length >= target)
							{
								segmentPercent = (traveled + topSegments[k].length - target) / topSegments[k].length;
								segment = topSegments[k];
								break;
							}
							traveled += topSegments[k].length;
						}
					}
					else if (progress != 0f && progress <= bottomEnd && lastBottom >= 0)
					{
						float traveled = 0f;
						float target = bottomLength * Mathf.InverseLerp(topEnd, bottomEnd, progress);
						for (int k = 0; k <= lastBottom; k++)
						{
							if (traveled + bottomSegments[k].length >= target)
							{
								segmentPercent = (traveled + bottomSegments[k].length - target) / bottomSegments[k].length;
								segment = bottomSegments[k];
								break;
							}
							traveled += bottomSegments[k].length;
						}
					}
					else if (progress != 0f && progress <= leftEnd && lastLeft >= 0)
					{
						float traveled = 0f;
						float target = leftLength * Mathf.InverseLerp(bottomEnd, leftEnd, progress);
						for (int k = 0; k <= lastLeft; k++)
						{
							if (traveled + leftSegments[k].length >= target)
							{
								segmentPercent = (traveled + leftSegments[k].length - target) / leftSegments[k].length;
								segment = leftSegments[k];
								break;
							}
							traveled += leftSegments[k].length;
						}
					}
					else if (progress != 0f && progress <= rightEnd && lastRight >= 0)
					{
						float traveled = 0f;
						float target = rightLength * Mathf.InverseLerp(leftEnd, rightEnd, progress);
						for (int k = 0; k <= lastRight; k++)
						{
							if (traveled + rightSegments[k].length >= target)
							{
								segmentPercent = (traveled + rightSegments[k].length - target) / rightSegments[k].length;
								segment = rightSegments[k];
								break;
							}
							traveled += rightSegments[k].length;
						}
					}
					else if (child.gameObject.activeSelf)
					{
						child.gameObject.SetActive(false);
					}
					// Converts back to a fraction from the start: 1 - 0.333 = 0.667, which is two
					// units along a three-unit edge. Scatter is in path units, so dividing by the
					// length makes it a fraction; Vector2.Lerp clamps t, which keeps the point on
					// the segment.
					float t = 1f - Mathf.Clamp01(segmentPercent);
					if (segment.length > 0f)
					{
						t += UnityEngine.Random.Range(-positionScatter, positionScatter) / segment.length;
					}
					Vector2 point = Vector2.Lerp(vertsRaw[segment.startIndex], vertsRaw[segment.endIndex], t);
					Vector2 segmentDir = vertsRaw[segment.startIndex] - vertsRaw[segment.endIndex];
					Vector2 segmentNormal = Vector3.Cross(segmentDir.normalized, Vector3.forward);
					// LookRotation turns the child's up axis toward the edge normal, and the
					// random blend from identity sets how far. A z spin drawn between
					// -rotationScatter*localRotationMin and rotationScatter*localRotationMax is
					// then applied.
					child.rotation = Quaternion.Lerp(Quaternion.identity, Quaternion.LookRotation(Vector3.forward, segmentNormal), UnityEngine.Random.Range(alignToNormalMin, alignToNormalMax)) * Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(-rotationScatter * localRotationMin, rotationScatter * localRotationMax));
					// With default values the draw falls in [-0.5, 1] and is clamped to [0.5, 1],
					// so two thirds of draws give the minimum 0.5.
					float scale = Mathf.Clamp(UnityEngine.Random.Range(-scaleScatter * localScaleMin, scaleScatter * localScaleMax), localScaleMin, localScaleMax);
					child.localScale = new Vector3(scale, scale, 1f);
					// Raw vertices are in the path's local space, so the point is moved into world
					// space; the random local offset is rotated by the child's rotation before it
					// is added.
					Vector3 worldPoint = terrain.Path.transform.TransformPoint(point);
					rotationMatrix = Matrix4x4.TRS(Vector3.zero, child.rotation, Vector3.one);
					child.position = worldPoint + rotationMatrix.MultiplyPoint3x4(new Vector3(UnityEngine.Random.Range(localOffsetMin.x, localOffsetMax.x), UnityEngine.Random.Range(localOffsetMin.y, localOffsetMax.y), 0f));
					placedCount += 1f;
				}
			}
			// Restores the global generator so other code using Random is unaffected by the
			// per-child seeds.
			UnityEngine.Random.seed = oldSeed;
		}
	}
}
