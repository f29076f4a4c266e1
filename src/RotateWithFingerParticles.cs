/*
 * Emits particles from each system in particleSystems while a RotateWithFinger turns, scaling the
 * burst by its absolute velocity. It listens to onAngleChanged between OnEnable and OnDisable.
 * Emission happens at most once per interval of accumulated frame time.
 */
using UnityEngine;

public class RotateWithFingerParticles : MonoBehaviour
{
	public RotateWithFinger rotateWithFinger;
	public ParticleSystem[] particleSystems;

	private float emittedDuration;

	public float minAngle = 1;
	public float maxAngle = 45;

	public float emission = 1;

	public float interval = 0.2f;

	void OnEnable()
	{
		rotateWithFinger.onAngleChanged.AddListener(OnAngleChanged);
	}

	void OnAngleChanged (float angle)
	{

		float velocity = Mathf.Abs(rotateWithFinger.velocity);

		// Time accumulates only on frames where the angle changes, so pauses do not count toward
		// interval.
		if (emittedDuration < interval)
		{
			emittedDuration += Time.deltaTime;
		}
		else
		{
			emittedDuration = 0;
			// Velocity is mapped to 0..1 between minAngle and maxAngle, then scaled. With emission
			// 10 and the default angles, velocity 23 gives 0.5*10 = 5 particles, and anything
			// above 45 gives 10.
			int emit = Mathf.RoundToInt( Mathf.InverseLerp(minAngle, maxAngle, velocity) * emission);
			
			for (int i = 0; i < particleSystems.Length; i ++)
			{
				particleSystems[i].Emit (emit);
			}
		}
	}

	void OnDisable()
	{
		rotateWithFinger.onAngleChanged.RemoveListener(OnAngleChanged);
	}
}
