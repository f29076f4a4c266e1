/*
 * Gets or adds the cinema mask and parents it just past the camera's near plane on the deform
 * culling layer. It sizes the mask's rectangle to the camera's world view extent and passes
 * progress and mesh rebuilds through to the mask. Init must run first, because the other members
 * use the mask it finds.
 */
using UnityEngine;

public class CinemaMaskController : MonoBehaviour
{
    public Camera camera;
    protected CinemaMask mask;

    protected Rect _worldRect;
    public Rect worldRect
    {
        get
        {
            return _worldRect;
        }
    }

    public void Init()
    {        
        mask = GetComponent<CinemaMask>();
        if (mask == null)
        {
            mask = gameObject.AddComponent<CinemaMask>();
        }
        if (camera != null)
        {
            transform.SetParent(camera.transform);
            // Placed 0.15 past the near plane, which is deeper than the circle mask's 0.1.
            transform.localPosition = new Vector3(0, 0, camera.nearClipPlane + 0.15f);
        }
        gameObject.layer = DeformViewController.cullingLayer;
        mask.Init();
    }    
    
    public float progress
    {
        get
        {
            return mask.progress;
        }
        set
        {
            mask.progress = value;
        }
    }

    public void UpdateRect()
    {        
        // Without a camera, both the rectangle and the mask keep their last values.
        if (camera == null)
            return;
		Vector2 minCorner = camera.ViewportToWorldPoint(Vector3.zero); 
		Vector2 maxCorner = camera.ViewportToWorldPoint(Vector3.one);
		// The rect sits at the origin; only its width and height carry the view size.
		mask.rectangle = _worldRect = new Rect(0, 0, Mathf.Abs(minCorner.x - maxCorner.x), Mathf.Abs(minCorner.y - maxCorner.y));
    }
    
    public void UpdateMesh()
    {
        mask.UpdateMesh();
    }
}
