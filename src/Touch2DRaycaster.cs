/*
 * An event-system raycaster that casts the pointer's screen ray with 2D physics and turns every
 * collider hit into a RaycastResult. The static helpers repeat CameraRaycast's screen conversion,
 * corner and bounds math. Extra overloads use Camera.main when no camera is passed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Event system raycaster using 2D physics raycasts.
/// </summary>
[AddComponentMenu("Event/Touch 2D Raycaster")]
[RequireComponent(typeof(Camera))]
public class Touch2DRaycaster : PhysicsRaycaster
{
  	/// <summary>
  	/// Protected, so instances come from adding the component rather than from new.
  	/// </summary>
  	protected Touch2DRaycaster() { }
	
	public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
	{
		if (eventCamera == null)
			return;

		var ray = eventCamera.ScreenPointToRay(eventData.position);

		// The cast length is the gap between the clip planes, measured from the ray origin that
		// ScreenPointToRay places on the near plane.
		var distanceToClipPlane = eventCamera.farClipPlane - eventCamera.nearClipPlane;

		// Origin and direction convert to Vector2, so z is dropped from the cast.
		var hits = Physics2D.RaycastAll(
			ray.origin, 
			ray.direction,
			distanceToClipPlane,
			finalEventMask);
		
		
		if (hits.Length != 0)
		{
			// Only the first hit supplies the event's world position and normal.
			eventData.worldPosition = hits[0].point;
			eventData.worldNormal = hits[0].normal;
			for (int index = 0, length = hits.Length; index < length; index++)
			{
			  	// The hit object's transform z sets the result's depth below.
			  	var t = hits[index].collider.gameObject.transform;
				
				// Distance is measured to the hit object's transform position, not to the hit
				// point. Index is the list count before the add, so it matches the result's
				// position in the list. Depth is z times -100 rounded, e.g. z 0.25 gives -25, so
				// lower z ranks deeper.
				RaycastResult result = new RaycastResult
				{
				  	gameObject = hits[index].collider.gameObject,
					module = this,
					distance = Vector3.Distance (eventCamera.transform.position, hits[index].transform.position),
					index = resultAppendList.Count,
					depth = Mathf.RoundToInt(t.position.z * -100),  
				};

				resultAppendList.Add (result);
			}
		}
	}
	
	#region Static Methods
	public static Vector3 ScreenToWorld(Vector2 screen, Transform transform)
	{
		// Same as the camera overload, using Camera.main.
		return Camera.main.ScreenToWorldPoint(new Vector3(screen.x, screen.y, Mathf.Abs(Camera.main.transform.position.z - transform.position.z)));
	}

	public static Vector3 ScreenToWorld(Camera camera, Vector2 screen, Transform transform)
	{
		return camera.ScreenToWorldPoint(new Vector3(screen.x, screen.y, Mathf.Abs(camera.transform.position.z - transform.position.z)));
	}

	public static Vector3 ScreenToLocal(Vector2 screen, Transform transform)
	{
		// Same as the camera overload of ScreenToLocal, using Camera.main.
		return transform.worldToLocalMatrix.MultiplyPoint(Camera.main.ScreenToWorldPoint(new Vector3(screen.x, screen.y, Mathf.Abs(Camera.main.transform.position.z - transform.position.z))));
	}

	public static Vector3 ScreenToLocal(Camera camera, Vector2 screen, Transform transform)
	{
		return transform.worldToLocalMatrix.MultiplyPoint(camera.ScreenToWorldPoint(new Vector3(screen.x, screen.y, Mathf.Abs(camera.transform.position.z - transform.position.z))));
	}
	
	/// <summary>
	/// Gets the four corners of the camera view at the given distance from the camera, in world space, by using ViewportToWorldPoint.
	/// </summary>
	public static void GetCorners(Camera camera, float distanceFromCamera, out Vector3 topLeft, out Vector3 topRight, out Vector3 bottomLeft, out Vector3 bottomRight)
	{
		topLeft = camera.ViewportToWorldPoint(new Vector3(0, 1, distanceFromCamera));
		topRight = camera.ViewportToWorldPoint(new Vector3(1, 1, distanceFromCamera));
		bottomLeft = camera.ViewportToWorldPoint(new Vector3(0, 0, distanceFromCamera));
		bottomRight = camera.ViewportToWorldPoint(new Vector3(1, 0, distanceFromCamera));
	}
	
	
	/// <summary>
	/// Gets the camera view bounds, in world space. The bounds are calculated by taking all four corners from the nearClipPlane, and farClipPlane by using ViewportToWorldPoints and adding all the points to a Bounds.
	/// </summary>
	public static Bounds GetBounds(Camera camera)
	{
		Vector3 nearClipTL, nearClipTR, nearClipBL, nearClipBR;
		GetCorners( camera, camera.nearClipPlane, out nearClipTL, out nearClipTR, out nearClipBL, out nearClipBR);
		
		Vector3 farClipTL, farClipTR, farClipBL, farClipBR;
		GetCorners( camera, camera.farClipPlane, out farClipTL, out farClipTR, out farClipBL, out farClipBR);
		
		Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);
		// The same extreme min and max start as in CameraRaycast.GetBounds, so the box covers only
		// the eight clip-plane corners.
		bounds.min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		bounds.max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
		
		bounds.Encapsulate(nearClipTL);
		bounds.Encapsulate(nearClipTR);
		bounds.Encapsulate(nearClipBL);
		bounds.Encapsulate(nearClipBR);
		bounds.Encapsulate(farClipTL);
		bounds.Encapsulate(farClipTR);
		bounds.Encapsulate(farClipBL);
		bounds.Encapsulate(farClipBR);
		return bounds;
	}
	#endregion
}
