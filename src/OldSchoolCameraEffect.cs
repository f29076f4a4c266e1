/*
 * Passes each rendered camera image through mat into the destination texture.
 */
using UnityEngine;

public class OldSchoolCameraEffect : MonoBehaviour 
{   
	public Material mat;

	private void OnRenderImage (RenderTexture src, RenderTexture dest) 
	{
        Graphics.Blit(src, dest, mat);
    }
}
