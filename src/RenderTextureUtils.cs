/*
 * Renders a transform's hierarchy on its own into a new render texture through a temporary
 * orthographic camera. The root and each renderer under it are moved to one layer, a camera that
 * culls everything else renders once, and then the original layers and active state are put back.
 * The returned texture is not released here.
 */
using UnityEngine;

public class RenderTextureUtils
{
	/// <summary>
	/// Isolation layer; the camera mask int.MinValue has only bit 31 set, so the two must stay in
	/// step.
	/// </summary>
	const int EMPTY_LAYER = 31;
	
	public static RenderTexture CaptureScreen(Vector2 size, Transform root, float distance, int PPM = 72)
	{
		return CaptureScreen(size, Vector2.zero, root, distance, PPM);
	}
	
	public static RenderTexture CaptureScreen(Vector2 size, Vector2 offset, Transform root, float distance, int PPM = 72)
	{
		
		// The root is activated so GetComponentsInChildren can find its renderers; inactive
		// children are still skipped.
		bool wasActive = root.gameObject.activeSelf;
		
		root.gameObject.SetActive(true);
		
		Renderer[] childrenRendererArray = root.GetComponentsInChildren<Renderer>();
		
		int childCount = childrenRendererArray.Length;
		
		int rootLayer = root.gameObject.layer;
		int[] layerArray = new int[childrenRendererArray.Length];
		
		for (int i = 0; i < childCount; ++i )
		{
			layerArray[i] = childrenRendererArray[i].gameObject.layer;
		}
		
		// MOVE THEM TO EMPTY LAYER
		
		root.gameObject.layer = EMPTY_LAYER;
		
		for (int i = 0; i < childCount; ++i )
		{
			childrenRendererArray[i].gameObject.layer = EMPTY_LAYER;
		}
		
		// set up camera
		
		GameObject cameraGO = new GameObject("Render Camera");
		
		Vector3 offset3 = new Vector3(offset.x, offset.y, 0);
		
		// The camera sits distance units behind the root along its forward axis, is shifted by
		// offset in world x and y, and looks along root.forward.
		cameraGO.transform.position = root.position + offset3 - root.forward * distance;
		cameraGO.transform.rotation = Quaternion.LookRotation(root.forward, root.up);
		
		Camera camera = cameraGO.AddComponent<Camera>();
		camera.cullingMask = int.MinValue;
		camera.clearFlags = CameraClearFlags.Color;
		camera.backgroundColor = new Color(0.5f, 0.5f, 0.5f, 0f);
		// Disabled so that it renders only through the explicit Render call below.
		camera.enabled = false;
		
		camera.orthographic = true;
		// Orthographic size is half the height, so size is in world units: size (4,2) gives
		// orthographicSize 1 and aspect 2.
		camera.orthographicSize = size.y * 0.5f;
		
		float aspect = size.x / size.y;
		
		camera.aspect = aspect;

		// PPM sets the height in pixels and the width follows the aspect, so size (4,2) with PPM
		// 72 gives a 144x72 texture with a 16-bit depth buffer.
		RenderTexture sceneCapture = new RenderTexture(Mathf.RoundToInt(PPM * aspect), PPM, 16, RenderTextureFormat.ARGB32 );

		camera.targetTexture = sceneCapture;
		
		camera.Render();

		camera.targetTexture = null;
		
		Object.Destroy(cameraGO);
		
		for (int i = 0; i < childCount; ++i )
		{
			childrenRendererArray[i].gameObject.layer = layerArray[i];
		}
		
		root.gameObject.layer = rootLayer;

		root.gameObject.SetActive(wasActive);
		
		return sceneCapture;
	}
	
}
