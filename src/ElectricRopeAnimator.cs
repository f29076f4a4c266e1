/*
 * Gives an AnimatedRope a flickering, electric look. Each time the rope raises onPreRender, every
 * point is pushed sideways and its stroke width is rescaled, driven by two Perlin noise samples
 * seeded by time. LateUpdate scrolls the rope's vertical UV offset by a random speed and marks the
 * rope dirty. The handler is attached only while the component is enabled.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(AnimatedRope))]
public class ElectricRopeAnimator : MonoBehaviour {

	private AnimatedRope animatedRope;

	public float minSpeed = -10f;
	public float maxSpeed = 10f;

    [Header("Position Pulse")]
	public float pulseSpeed = 10f;
	public float pulseMinSize = 0.25f;
	public float pulseMaxSize = 1f;
	public float pulseRadius = 0.5f;

    [Header("Size Pulse")]
	public float pulseSizeSpeed = 10f;
	public float pulseSizeMinSize = 0.25f;
	public float pulseSizeMaxSize = 1f;
	public float pulseSizeRadius = 0.5f;

	void Awake () {
		animatedRope = GetComponent<AnimatedRope>();
	}

	void OnEnable () {
		animatedRope.onPreRender += onPreRender;
	}

	void OnDisable () {
		animatedRope.onPreRender -= onPreRender;
	}

	void onPreRender () {
		float seedA = Time.time * pulseSpeed;
        float seedB = Time.time *pulseSizeSpeed;
		// The stroke-width count is used as the point count, so normals and fullPositions must
		// hold at least this many entries.
		int totalNormals = animatedRope.strokeWidths.Length;

        float floatTotalNormals = totalNormals - 1;

        for (int i = 0; i < totalNormals; i++) {
			// t runs from 0 at the first point to 1 at the last; with 5 points it is 0, 0.25, 0.5,
			// 0.75, 1.
			float t = i / floatTotalNormals;

			// Position pulse perlin noise
            float perlinA = i * 0.01f * pulseRadius + seedA;
            float perlinB = i * 0.02f * pulseRadius + seedA * 0.5f;
            float perlinValue = Mathf.PerlinNoise(perlinA, perlinB);

			// Size pulse perlin noise
			float perlinC = i * 0.01f * pulseSizeRadius + seedB;
            float perlinD = i * 0.02f * pulseSizeRadius + seedB * 0.5f;
            float perlinValueSize = Mathf.PerlinNoise(perlinC, perlinD);
			
			float pulseSize = Mathf.Lerp(pulseMinSize, pulseMaxSize, perlinValue);
			
			// Crossing the normal with forward gives its perpendicular in the XY plane.
			// PingPong(t, 0.5) is 0 at both ends and 0.5 in the middle, so the ends stay fixed and
			// the middle sways most; t = 0.25 gives 0.25.
			Vector2 offsetPos = Vector3.Cross(animatedRope.normals[i], Vector3.forward) * pulseSize * Mathf.PingPong(t, 0.5f);

            animatedRope.fullPositions[i] += offsetPos;

            // This multiplies the width the rope already holds for this frame rather than
            // replacing it.
            animatedRope.strokeWidths[i] *= Mathf.Lerp(pulseSizeMinSize, pulseSizeMaxSize, perlinValueSize);
        }
	}

	void LateUpdate () {
		float dt = Time.deltaTime;
		// With the default range of -10 to 10, the texture can jitter either way each frame.
		animatedRope.uvOffset.y += UnityEngine.Random.Range(minSpeed, maxSpeed) * dt;
        animatedRope.SetDirty();

	}
}
