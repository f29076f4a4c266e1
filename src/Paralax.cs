/*
 * Shifts each layer horizontally in LateUpdate by the master layer's local x times that layer's
 * speed, measured from the local position recorded in Awake. Only x is changed; y and z keep their
 * current values.
 */
using UnityEngine;

[System.Serializable]
public class ParalaxLayer
{
	public Transform layer;
	/// <summary>
	/// Multiplier on the master's x, e.g. 1 moves with the master and 0.5 moves half as far.
	/// </summary>
	public float speed = 1;
}

public class Paralax : MonoBehaviour
{
	public Transform masterLayer;
	
	public ParalaxLayer[] layers;
	
	private Vector3[] originalLocalPositions;
	void Awake()
	{
		if(null == layers || layers.Length == 0)
		{
			return;
		}
		
		originalLocalPositions = new Vector3[layers.Length];
		
		for(int i = 0; i < layers.Length; i++)
		{
			if(null == layers[i])
			{
				continue;
			}
			
			if(null == layers[i].layer)
			{
				continue;
			}
		
			originalLocalPositions[i] = layers[i].layer.localPosition;	
		}
	}
	
	void LateUpdate()
	{
		if(null == masterLayer)
		{
			return;
		}
		
		Vector3 localPosition;
		for(int i = 0; i < layers.Length; i++)
		{
			if(null == layers[i])
			{
				continue;
			}
			
			if(null == layers[i].layer)
			{
				continue;
			}
			
			localPosition = layers[i].layer.localPosition;
			// Example: recorded x 2, master x 10 and speed 0.5 give a layer x of 7.
			localPosition.x = originalLocalPositions[i].x + (masterLayer.localPosition.x * layers[i].speed);
			layers[i].layer.localPosition = localPosition;
		}
	}
}
