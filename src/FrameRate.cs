/*
 * Holds a frame rate and a vSync count and calls SetFramerate on both Awake and Start.
 */
using UnityEngine;

public class FrameRate : MonoBehaviour 
{
	public int frameRate = 60;
	public int vSyncCount = 1;

	void Awake()
	{
		SetFramerate();
	}

	void Start()
	{
		SetFramerate();
	}

	public void SetFramerate()
	{
	}
}
