/*
 * Each LateUpdate closes a Time.deltaTime * speed share of the gap to the target, e.g. 20% at
 * speed 10 and 0.02 s frames.
 */
using UnityEngine;

public class MoveToTransform : MonoBehaviour
{

	public Transform	target;
	public float		speed = 10f;

	void LateUpdate () 
	{
		transform.position = Vector3.Lerp(transform.position, target.position, Time.deltaTime * speed);
	}
}
