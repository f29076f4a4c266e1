/*
 * Raises each target platform while a character stands on its paired trigger platform, stopping at
 * topLimit's height and firing onTopReached once per cycle. Once characters have been present and
 * everyone has then been away for more than restartDelay seconds, Restart records where the
 * targets are. FixedUpdate then slides them back to their start positions over restartTime seconds
 * before snapping them exactly there.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class ConnectedPlatforms : MonoBehaviour {

    [Serializable]
    public class TriggerEvent : UnityEvent {}

	public float platformSpeed = 0.5f;
	public float restartDelay = 1f;
	public float restartTime = 0.5f;

	public Transform topLimit;

	public List<ConnectedPlatformsConnection> connectedPlatforms = new List<ConnectedPlatformsConnection>();

    [SerializeField]
    [FormerlySerializedAs("onTopReached")]
    protected TriggerEvent m_onTopReached = new TriggerEvent();
    [SerializeField]
    [FormerlySerializedAs("onRestart")]
    protected TriggerEvent m_onRestart = new TriggerEvent();

	private float restartDelayCounter = 0;
	private float restartTimeCounter = 0;
	private bool characterEntered = false;
	private bool restarting = false;
	private bool topReached = false;

    public TriggerEvent onTopReached
    {
        get { return m_onTopReached; }
        set { m_onTopReached = value; }
    }

    public TriggerEvent onRestart
    {
        get { return m_onRestart; }
        set { m_onRestart = value; }
    }

    private void Awake()
	{
		for (int i = 0; i < connectedPlatforms.Count; i++) {
			// Start positions are captured once, before any movement, and every restart returns to
			// these points.
			connectedPlatforms[i].targetStartPosition = connectedPlatforms[i].targetPlatform.position;
		}
	}

	private void Restart()
	{
		topReached = false;
		restarting = true;
		// Clearing this stops the away-timer until someone enters again, so an empty setup does
		// not restart repeatedly.
		characterEntered = false;
		restartTimeCounter = 0;

		for (int i = 0; i < connectedPlatforms.Count; i++) {
			// The slide back begins from wherever each target is at this moment.
			connectedPlatforms[i].targetRestartPosition = connectedPlatforms[i].targetPlatform.position;
		}

        m_onRestart.Invoke();
    }

	public void FixedUpdate()
	{
		bool isSomeoneInside = false;

		if (!restarting) {
			for (int i = 0; i < connectedPlatforms.Count; i++) {
				if (connectedPlatforms [i].triggerPlatform.characters.Count > 0) {
					// Example: platformSpeed 0.5 with a 0.02 s step raises the target 0.01 per
					// step; once at or above the limit, its y is pinned to the limit.
					if (connectedPlatforms [i].targetPlatform.position.y < topLimit.position.y) {
						connectedPlatforms [i].targetPlatform.position += new Vector2(0, platformSpeed * Time.fixedDeltaTime);
					}
					else {
						connectedPlatforms [i].targetPlatform.position = new Vector2(connectedPlatforms [i].targetPlatform.position.x, topLimit.position.y);

						if (!topReached) {
							topReached = true;

                            m_onTopReached.Invoke();
                        }
					}

					characterEntered = true;
					isSomeoneInside = true;
					// Any occupied trigger resets the away-timer.
					restartDelayCounter = 0f;
				}
			}
		}
		else if (restartTimeCounter > restartTime) {
			restartTimeCounter = restartTime;
			restarting = false;

			for (int i = 0; i < connectedPlatforms.Count; i++) {
				connectedPlatforms[i].targetPlatform.position = connectedPlatforms[i].targetStartPosition;
			}
		}
		else {
			restartTimeCounter += Time.fixedDeltaTime;

			for (int i = 0; i < connectedPlatforms.Count; i++) {
				// Example: with restartTime 0.5 and the counter at 0.25, each target sits halfway
				// between its recorded and start positions.
				connectedPlatforms [i].targetPlatform.position = Vector2.Lerp(connectedPlatforms[i].targetRestartPosition, connectedPlatforms[i].targetStartPosition, restartTimeCounter / restartTime);
			}
		}

		if (!isSomeoneInside && characterEntered) {
			restartDelayCounter += Time.fixedDeltaTime;

			if (restartDelayCounter > restartDelay) {
				Restart();
			}
		}
	}
}

[Serializable]
public class ConnectedPlatformsConnection
{
	public CorePlatform triggerPlatform;
	public CorePlatform targetPlatform;

	[HideInInspector]
	public Vector3 targetStartPosition;
	[HideInInspector]
	public Vector3 targetRestartPosition;
}
