/*
 * While the CorePlatform on this object is occupied, each frame passes the distance moved since
 * the last frame to SaveManager.AddCloudDistance and reports an achievement whenever the returned
 * value is at least 20.
 */
using UnityEngine;

public class RiderAchievementTrigger : MonoBehaviour
{
	private CorePlatform platform;
	private Vector3 lastPosition;

	private void Awake()
	{
		platform = GetComponent<CorePlatform>();
		lastPosition = transform.position;
	}

	private void Update()
	{
		if (platform.occupied) {
			float distance = SaveManager.AddCloudDistance(Vector3.Distance(lastPosition, transform.position));
			if (distance >= 20f) {
				AchievementManager.ReportAchievement("com.brarelia.melderel2.humanrider");
			}
		}
		// Updated even when unoccupied, so movement while empty is never counted.
		lastPosition = transform.position;
	}
}
