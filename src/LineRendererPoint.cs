/*
 * Per-point data for LineRenderer: followed Transform, vertex color, width.
 */
using UnityEngine;
using System;

[Serializable]
public class LineRendererPoint {

	public Transform point;
	public Color color = Color.white;
	public float size = 1f;
	
}
