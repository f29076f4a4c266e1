/*
 * Before each cull, stretches the target in X and Y and centres it so it covers the camera's view
 * rectangle at one fixed depth.
 */
using UnityEngine;

public class CameraBackground : MonoBehaviour
{    
    public Camera camera;
    public Transform target;

    void OnPreCull()
    {
        if (camera !=null && target!=null)
        {         
            // The depth is the span between the near and far clip planes. For example, near 0.3
            // and far 1000 give a depth of 999.7.
            float planarDistance = Mathf.Abs(camera.nearClipPlane - camera.farClipPlane);

            Vector3 minCorner = camera.ViewportToWorldPoint(new Vector3(0, 0, planarDistance));
            Vector3 maxCorner = camera.ViewportToWorldPoint(new Vector3(1, 1, planarDistance));
            float sizeX = Mathf.Abs(minCorner.x - maxCorner.x);
            float sizeY = Mathf.Abs(minCorner.y - maxCorner.y);

            // Only X and Y are scaled; the Z scale is held at 1.
            target.localScale = new Vector3(sizeX, sizeY, 1);
            target.position = Vector3.Lerp(minCorner, maxCorner, 0.5f);
        }
    }
}
