/*
 * Sets the required VrSVGRenderer's color from a list by state index, optionally applying the
 * first entry on Awake.
 */
using System.Collections.Generic;
using SVGImporter;
using UnityEngine;

[RequireComponent(typeof(VrSVGRenderer))]
public class ColorStates : MonoBehaviour
{
	public List<Color> colors;

	public bool firstColorOnAwake = true;

	private VrSVGRenderer svgRenderer;

	void Awake()
	{
		svgRenderer = GetComponent<VrSVGRenderer>();

		if (firstColorOnAwake && colors.Count > 0)
		{
			svgRenderer.color = colors[0];
		}
	}

	public void SetColorState(int state)
	{
		// A state at or past the list's end leaves the color unchanged.
		if (colors.Count > state)
		{
			svgRenderer.color = colors[state];
		}
	}
}
