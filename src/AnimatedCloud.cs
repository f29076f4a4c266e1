/*
 * Gives each listed cloud part a looping drift and pulse. Awake stores every part's start local
 * position and scale plus two random phases in 0..2π, and Update offsets each part from those
 * stored values every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimatedCloud : MonoBehaviour 
{
	public List<AnimatedCloudPart> cloudParts = new List<AnimatedCloudPart>();

	private void Awake()
	{
		Init();
	}

	private void Init()
	{
		for (int i = 0; i < cloudParts.Count; i ++)
		{
			cloudParts[i].timePositionOffset = Random.value * Mathf.PI * 2f;
			cloudParts[i].timeScaleOffset = Random.value * Mathf.PI * 2f;
			cloudParts[i].startPosition = cloudParts[i].transform.localPosition;
			cloudParts[i].startScale = cloudParts[i].transform.localScale;
		}
	}

	private void Update()
	{
		for (int i = 0; i < cloudParts.Count; i++)
		{
			// Sine on x and cosine on y move the part around a circle of radius movementSize, one
			// lap every 2π seconds.
			cloudParts[i].transform.localPosition = cloudParts[i].startPosition + new Vector3(cloudParts[i].movementSize * Mathf.Sin(Time.time + cloudParts[i].timePositionOffset), cloudParts[i].movementSize * Mathf.Cos(Time.time + cloudParts[i].timePositionOffset),0f);
			// x and y share one sine, so the part grows and shrinks evenly by up to scaleSize
			// while z keeps its start value.
			cloudParts[i].transform.localScale = cloudParts[i].startScale + new Vector3(cloudParts[i].scaleSize * Mathf.Sin(Time.time + cloudParts[i].timeScaleOffset), cloudParts[i].scaleSize * Mathf.Sin(Time.time + cloudParts[i].timeScaleOffset), 0f);
		}
	}
}

[System.Serializable]
public class AnimatedCloudPart 
{
	public Transform transform;

	public float movementSize = 0.05f;
	public float scaleSize = 0.05f;

	[HideInInspector]
	public float timePositionOffset;
	[HideInInspector]
	public float timeScaleOffset;
	[HideInInspector]
	public Vector3 startPosition;
	[HideInInspector]
	public Vector3 startScale;
}
