/*
 * Moves a floating platform vertically on each physics step by adding three terms: a gentle idle
 * bob, a damped spring bounce, and a pull toward the height of the `waterLevel` transform. The sum
 * is added to `position` before the base update runs. When a character enters, its velocity sets
 * the spring's displacement, so the spring then oscillates and decays back toward rest.
 */
using UnityEngine;

public class FloatingPlatform : CorePlatform
{
	public Transform waterLevel;

	public float bounceResistance = 1;
	public float bounceElasticity = 0.9f;

	private Vector2 finalVelocity = Vector2.zero;
	private Vector2 startWaterLevelPosition;
	private float idleElapsedTime;
	private float bounceVelocity;
	private float bounceForce;
	private float platformBouncePosition;

	protected override void OnEnable()
	{
		base.OnEnable();
		this.onCharacterEnter += OnCharacterEnter;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		this.onCharacterEnter -= OnCharacterEnter;
	}

	protected override void Awake()
	{
		base.Awake();
		startWaterLevelPosition = waterLevel.position;
	}

	private void OnCharacterEnter(CALDAZACharacterController character)
	{
		if(character != null)
		{
			float charVelocityMag = character.velocity.magnitude;
			Vector2 charDirection = Vector2.zero;
			if(charVelocityMag != 0)
			{
				charDirection.x = character.velocity.x / charVelocityMag;
				charDirection.y = character.velocity.y / charVelocityMag;
			}

			// A unit direction along -up gives a dot of -1, so the factor clamps to 1 and the
			// bounce uses full speed. For example, speed 5 straight down gives 5, while motion
			// along +up gives 0.
			platformBouncePosition = Mathf.Clamp01(1 - Vector2.Dot(transform.up, charDirection)) * charVelocityMag;
		}
	}

	protected override void FixedUpdate()
	{
		Vector2 finalVelocity = Vector2.zero;

		idleElapsedTime += Time.fixedDeltaTime;
		// The phase of 1.5π maps the sine into the range 0..1, starting at 0 when the elapsed time
		// is zero.
		finalVelocity.y += ((Mathf.Sin((idleElapsedTime * 2f) + (Mathf.PI*1.5f)) * 0.5f) + 0.5f) * Time.fixedDeltaTime;

		bounceForce = -bounceElasticity * platformBouncePosition - bounceResistance * Time.fixedDeltaTime;
		bounceVelocity += bounceForce * Time.fixedDeltaTime;
		// Bleeds off 1% of the bounce velocity each step, so the oscillation dies out.
		bounceVelocity *= 0.99f;
		platformBouncePosition += bounceVelocity;
		finalVelocity.y += bounceVelocity;

		// With t = fixedDeltaTime × 10 (0.2 at a 0.02 s step), each step closes a fifth of the gap
		// to the water height.
		finalVelocity.y += Mathf.Lerp(0f, waterLevel.position.y - position.y, Time.fixedDeltaTime * 10);
		position += finalVelocity;
		base.FixedUpdate();
	}
}
