using UnityEngine;

public class SwayingAnimation : MonoBehaviour {

	public float minAngle;
	public float maxAngle;
	public float offset;
	public float speed = 1;
	public bool randomOffset = true;

	// Use this for initialization
	void Awake () {
		if (randomOffset) {
			// If random, then set a random offset value between 0 and 2pi
			offset = Random.Range (0, 2 * Mathf.PI);
		}	else {
			// If specified by user, then convert normalized offset to angle value 
			offset = 2f * Mathf.PI * offset;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Midpoint plus half the range times sine keeps the angle within the two bounds in either
		// order; e.g. -10 and 10 swings between -10 and 10 degrees.
		transform.localRotation = Quaternion.Euler(0f,0f,0.5f*(minAngle+maxAngle+Mathf.Abs(maxAngle-minAngle)*Mathf.Sin(offset+Time.time * speed)));
	}
}
