/*
 * Watches stroke scale, color and world matrix each frame and raises a dirty flag when any of them
 * changed, so other code can poll it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimatedRopeHandle : MonoBehaviour
{
	public float strokeScale = 1;
	public Color color = Color.white;

	protected float lastStrokeScale = 0;
	protected Color lastColor = Color.clear;
	protected Matrix4x4 lastMatrix;
   
	protected bool _isDirty = false;
	public bool isDirty
	{
		get
		{
			return _isDirty;
		}
	}
   
	void OnEnable()
	{
		_isDirty = true;
	}
	void LateUpdate()
	{
		// Cleared first, so the flag stays true only until the next LateUpdate after a change.
		_isDirty = false;

		if(lastStrokeScale != strokeScale)
		{
			lastStrokeScale = strokeScale;
			_isDirty = true;
		}
		if(lastColor != color)
		{
			lastColor = color;
			_isDirty = true;
		}
		if(lastMatrix != transform.localToWorldMatrix)
		{
			lastMatrix = transform.localToWorldMatrix;
			_isDirty = true;
		}
	}
}
