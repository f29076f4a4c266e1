/*
 * Keeps a static list of every CameraRaycast in the scene, sorted by camera depth from highest to
 * lowest, and answers 2D point queries against it. Each component adds itself in Awake and removes
 * itself in OnDestroy, and the list is null whenever it is empty. The coordinate-only Raycast
 * overloads walk that list and return at the first camera whose query finds anything, so
 * higher-depth cameras take priority. The class also holds static helpers for screen-to-world
 * conversion and for camera corner and bounds geometry.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Camera))]
public class CameraRaycast : MonoBehaviour
{
	/// <summary>
	/// Shared by all instances; null when no camera is registered, otherwise sorted with the
	/// highest depth first.
	/// </summary>
	private static List<CameraRaycast> RAYCAST_CAMERAS;
	/// <summary>
	/// Layers tested by point queries made through this camera.
	/// </summary>
	public LayerMask raycastMask;
	
	[HideInInspector]
	public new Camera camera;
	
	void Awake()
	{
		camera = GetComponent<Camera>();
		AddCamera(this);
	}
	
	void OnDestroy()
	{
		RemoveCamera(this);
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
		// Min starts at the largest float and max at the smallest so that the first Encapsulate
		// collapses the box onto that corner, instead of growing it from the origin as the
		// zero-sized box would.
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

	public static Vector3 ScreenToWorld(Camera camera, Vector2 screen, Transform transform)
	{
		// The depth passed to ScreenToWorldPoint is the z gap between camera and transform, e.g.
		// camera at z -10 and transform at z 2 gives 12, which puts the point on the transform's z
		// plane for a camera looking along z.
		return camera.ScreenToWorldPoint(new Vector3(screen.x, screen.y, Mathf.Abs(camera.transform.position.z - transform.position.z)));
	}

	public static Vector3 ScreenToLocal(Camera camera, Vector2 screen, Transform transform)
	{
		// Same point as ScreenToWorld, then converted into the transform's local space.
		return transform.worldToLocalMatrix.MultiplyPoint(camera.ScreenToWorldPoint(new Vector3(screen.x, screen.y, Mathf.Abs(camera.transform.position.z - transform.position.z))));
	}
	
	#region Raycast Methods
	/// <summary>
	/// True only when the first collider found across the camera list is this one; if another
	/// collider wins first, the result is false even when this one also lies under the point.
	/// </summary>
	public static bool Raycast(Vector2 coords, Collider2D collider)
	{
		Collider2D hitCollider;
		if(Raycast(coords, out hitCollider) && hitCollider == collider)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Cameras are tried in list order, highest depth first. Destroyed entries are skipped, and the
	/// method stops at the first hit; hit stays null when nothing is found.
	/// </summary>
	public static bool Raycast(Vector2 coords, out Collider2D hit)
	{
		hit = null;
		
		if(RAYCAST_CAMERAS == null)
		{
			return false;
		}
		
		for(int i = 0; i < RAYCAST_CAMERAS.Count; i++)
		{
			if(RAYCAST_CAMERAS[i] == null)
			{
				continue;
			}
			
			if(Raycast(RAYCAST_CAMERAS[i].camera, coords, out hit, RAYCAST_CAMERAS[i].raycastMask))
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Like the single-hit overload, but returns every collider under the point for the first
	/// camera that finds any.
	/// </summary>
	public static bool Raycast(Vector2 coords, out Collider2D[] hits)
	{
		hits = null;
		
		if(RAYCAST_CAMERAS == null)
		{
			return false;
		}
		
		for(int i = 0; i < RAYCAST_CAMERAS.Count; i++)
		{
			if(RAYCAST_CAMERAS[i] == null)
			{
				continue;
			}
			
			if(Raycast(RAYCAST_CAMERAS[i].camera, coords, out hits, RAYCAST_CAMERAS[i].raycastMask))
			{
				return true;
			}
		}
		
		return false;
	}
	
	public static bool Raycast(Camera camera, Vector2 coords, out Collider2D[] hits, LayerMask mask)
	{
		hits = null;
		// Null, disabled or inactive cameras are treated as a miss.
		if(camera != null && camera.enabled && camera.gameObject.activeInHierarchy)
		{
			// Depth range between the clip planes
			float near = (camera.transform.position + camera.transform.forward * camera.nearClipPlane).z;
			// Only the z of each clip-plane point is kept, e.g. a camera at z -10 facing +z with
			// planes 0.3 and 1000 filters colliders to z -9.7 through 990.
			float far = (camera.transform.position + camera.transform.forward * camera.farClipPlane).z;
			
			// The world point is cast to Vector2, so z plays no part in the position; depth
			// filtering comes only from near and far.
			hits = Physics2D.OverlapPointAll((Vector2)camera.ScreenToWorldPoint(coords), mask, near, far);
			
			if(hits != null && hits.Length > 0)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public static bool Raycast(Camera camera, Vector2 coords, out Collider2D hit, LayerMask mask)
	{
		hit = null;
		if(camera != null && camera.enabled && camera.gameObject.activeInHierarchy)
		{
			// Depth range between the clip planes
			float near = (camera.transform.position + camera.transform.forward * camera.nearClipPlane).z;
			float far = (camera.transform.position + camera.transform.forward * camera.farClipPlane).z;
			
			// Returns a single collider, so when several overlap the point, Physics2D picks which
			// one.
			hit = Physics2D.OverlapPoint((Vector2)camera.ScreenToWorldPoint(coords), mask, near, far);
			
			if(hit != null)
			{
				return true;
			}
		}
		
		return false;
	}
	#endregion
	
	#region Static Camera Methods
	/// <summary>
	/// Returns the shared list itself, not a copy, so changing it changes query order; null when no
	/// camera is registered.
	/// </summary>
	public static List<CameraRaycast> GetCameras()
	{
		return RAYCAST_CAMERAS;
	}
	
	/// <summary>
	/// The list is created on the first add and re-sorted after every add.
	/// </summary>
	public static void AddCamera(CameraRaycast camera)
	{
		if(RAYCAST_CAMERAS == null)
		{
			RAYCAST_CAMERAS = new List<CameraRaycast>(){camera};
		}
		else
		{
			RAYCAST_CAMERAS.Add(camera);
		}
		
		//Higher depth first
		RAYCAST_CAMERAS.Sort(SortCameraArray);
	}
	
	/// <summary>
	/// An empty list is set back to null, which the query methods treat as no cameras.
	/// </summary>
	public static void RemoveCamera(CameraRaycast camera)
	{
		if(RAYCAST_CAMERAS == null)
		{
			return;
		}
		
		RAYCAST_CAMERAS.Remove(camera);
		
		if(RAYCAST_CAMERAS.Count == 0)
		{
			RAYCAST_CAMERAS = null;
		}
		else if(RAYCAST_CAMERAS.Count > 1)
		{
			RAYCAST_CAMERAS.Sort(SortCameraArray);
		}
	}
	
	/// <summary>
	/// Returns 1 when cam1 has lower depth, so List.Sort orders by descending depth, e.g. depths 0,
	/// 2, 1 become 2, 1, 0. Equal depths compare as 0, and because List.Sort is unstable their
	/// relative order is not fixed.
	/// </summary>
	private static int SortCameraArray(CameraRaycast cam1, CameraRaycast cam2)
	{
		if(cam1.camera.depth < cam2.camera.depth)
		{
			return 1;
		}
		else if(cam1.camera.depth > cam2.camera.depth)
		{
			return -1;
		}
		
		return 0;
	}
	#endregion
}
