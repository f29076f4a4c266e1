/*
 * Points the camera at the controller's render texture just before culling and detaches it after
 * rendering, then runs the controller's post-processing when postrender is set.
 */
using UnityEngine;

public class CameraParalaxController : MonoBehaviour
{
	public CameraController cameraController;
	public Camera camera;
	public bool postrender;
	
	void OnPreCull()
	{
		camera.targetTexture = cameraController.cameraRenderTexture.renderTexture;		
	}
	
	void OnPostRender()
	{
		camera.targetTexture = null;
		
		if(postrender)
		{
			cameraController.DoPostprocess();
		}
	}
}
