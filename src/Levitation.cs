/*
 * Moves and spins a set of transforms back and forth between offsets from their start pose. Start
 * records each target's local position and z rotation and seeds both clocks with timeOffset;
 * Update advances the clocks and ping-pongs each target through the curves, staggered by its
 * index.
 */
using UnityEngine;

public class Levitation : MonoBehaviour 
{
	[Header("Position")]
	public Transform[] targets;
	public AnimationCurve animationCurve = AnimationCurve.EaseInOut(0f,0f,1f,1f);
	public float speed = 1f;
	public float speedOffset = 1f;
	public Vector3 localStartOffset = Vector3.zero;
	public Vector3 localEndOffset = Vector3.zero;
	[Header("Rotation")]
	public float rotationSpeed = 1f;
	public float rotationSpeedOffset = 1f;
	public AnimationCurve rotationCurve = AnimationCurve.EaseInOut(0f,0f,1f,1f);
	public float localStartRotation = 0f;
	public float localEndRotation = 0f;

	public float timeOffset = 0f;
	
	private Vector3[] originalLocalPositions;
	private float[] originalLocalRotations;

	private float elaspedMoveTime = 0f;
	private float elaspedRotateTime = 0f;

	public bool randomizeOffsets;

	private void Start()
	{
		if(randomizeOffsets)
		{
			// With randomizeOffsets, the three values become random fractions of what was set, so
			// instances drift out of step.
			timeOffset *= Random.value;
			speedOffset *= Random.value;
			rotationSpeedOffset *= Random.value;
		}

		elaspedMoveTime = timeOffset;
		elaspedRotateTime = timeOffset;

		originalLocalPositions = new Vector3[targets.Length];
		originalLocalRotations = new float[targets.Length];

		for (int i = 0; i < targets.Length; i++)
		{
			originalLocalPositions[i] = targets[i].localPosition;
			originalLocalRotations[i] = targets[i].localRotation.eulerAngles.z;
		}
	}

	private void Update () 
	{
		elaspedMoveTime += Time.deltaTime * speed;
		elaspedRotateTime += Time.deltaTime * rotationSpeed;

		for (int i = 0; i < targets.Length; i++)
		{
			// PingPong over 1 keeps the curve input in 0..1; a speedOffset of 0.5 starts each
			// target half a sweep after the previous one.
			float moveValue = animationCurve.Evaluate(Mathf.PingPong(elaspedMoveTime + (i * speedOffset), 1.0f));

			float rotateValue = rotationCurve.Evaluate(Mathf.PingPong(elaspedRotateTime + (i * rotationSpeedOffset), 1.0f));

			targets[i].localPosition = Vector3.Lerp(originalLocalPositions[i] + localStartOffset, originalLocalPositions[i] + localEndOffset, moveValue);
			// Only z is written, so any x or y rotation on a target is replaced.
			targets[i].localRotation = Quaternion.Euler(0f, 0f, Mathf.Lerp(originalLocalRotations[i] + localStartRotation, originalLocalRotations[i] + localEndRotation, rotateValue));
		}
	}
}
