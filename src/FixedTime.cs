/*
 * Lazily created singleton that survives scene loads and counts physics steps; reading frameCount
 * creates the object on first use.
 */
using UnityEngine;

public class FixedTime : MonoBehaviour
{
	private static FixedTime _Instance;
	
	public static FixedTime Instance
	{
		get
		{
			if(_Instance == null)
			{
				Debug.Log("FixedTime Instance Created!");
				
				var go = new GameObject("FixedTime", typeof(FixedTime));
				_Instance = go.GetComponent<FixedTime>();
			}
			return _Instance;
		}
	}
	
	private int _frameCount;
	public static int frameCount { get { return Instance._frameCount; } }
	
	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	private void FixedUpdate()
	{
		// Runs once per FixedUpdate, so the count follows physics ticks rather than rendered
		// frames.
		_frameCount++;
	}
}
