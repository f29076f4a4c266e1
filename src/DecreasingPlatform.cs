/*
 * Each fixed step moves the platform vertically at downSpeed while occupied and at upSpeed
 * otherwise, or the other way round when revertedIncreasingPlatform is set, keeping its y between
 * bottomLimit and topLimit.
 */
using UnityEngine;

public class DecreasingPlatform : CorePlatform 
{
	public float downSpeed = -1;
	public float upSpeed = 1;
	public Transform topLimit;
	public Transform bottomLimit;

	private float decreasingPosition = 0;

	public bool revertedIncreasingPlatform = false;

	protected bool lastOccupied = false;

	protected override void FixedUpdate()
	{
		if (!revertedIncreasingPlatform)
		{
			// Also counting the previous step's occupancy keeps the occupied speed for one extra
			// step after the character leaves.
			if (occupied || lastOccupied)
				decreasingPosition = position.y + downSpeed * Time.fixedDeltaTime;
			else
				decreasingPosition = position.y + upSpeed * Time.fixedDeltaTime;
		}
		else
		{
			if (occupied || lastOccupied)
				decreasingPosition = position.y + upSpeed * Time.fixedDeltaTime;
			else
				decreasingPosition = position.y + downSpeed * Time.fixedDeltaTime;
		}

		if (decreasingPosition < bottomLimit.position.y)
			decreasingPosition = bottomLimit.position.y;

		if (decreasingPosition > topLimit.position.y)
			decreasingPosition = topLimit.position.y;

		position = new Vector2(position.x, decreasingPosition);

		// The new position is set before CorePlatform's own FixedUpdate runs.
		base.FixedUpdate();

		lastOccupied = occupied;
	}
}
