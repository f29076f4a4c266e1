/*
 * Gets or adds a circle mask and parents it just past the camera's near plane on the deform
 * culling layer. Each UpdateRect sets the mask rectangle to the view's world size and the circle
 * centre to the target's position. Radius and mesh updates pass straight through to the mask. Init
 * must run before the other members, because it fetches the mask.
 */
using UnityEngine;

[RequireComponent(typeof(CircleMask))]
public class CircleMaskController : MonoBehaviour
{
    public Camera camera;
    public Transform target;

    protected CircleMask mask;

    protected Vector2 _center;
    public Vector2 center
    {
        get
        {
            return _center;
        }
    }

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
        mask = GetComponent<CircleMask>();
        if (mask == null)
        {
            mask = gameObject.AddComponent<CircleMask>();
        }
        if (camera != null)
        {
            transform.SetParent(camera.transform);
            // Placed 0.1 past the near plane, in front of the cinema mask at 0.15.
            transform.localPosition = new Vector3(0, 0, camera.nearClipPlane + 0.1f);
        }
        gameObject.layer = DeformViewController.cullingLayer;
        mask.Init();
    }    
    
    public float radius
    {
        get
        {
            return mask.radius;
        }
        set
        {
            mask.radius = value;
        }
    }

    public void UpdateRect()
    {        
        // Without a camera, the rect and centre keep their previous values.
        if (camera == null)
            return;
		Vector2 minCorner = camera.ViewportToWorldPoint(Vector3.zero); 
		Vector2 maxCorner = camera.ViewportToWorldPoint(Vector3.one);
		// Casting to Vector2 drops Z, so only the view's X and Y extent is measured.
		mask.rectangle = _worldRect = new Rect(0, 0, Mathf.Abs(minCorner.x - maxCorner.x), Mathf.Abs(minCorner.y - maxCorner.y));
        // With no target, the centre stays at the mask's origin.
        mask.center = _center = Vector2.zero;
        if (target != null)        
            mask.center = _center = transform.worldToLocalMatrix.MultiplyPoint(target.transform.position) / CameraController.instance.camera.orthographicSize;
    }
    
    public void UpdateMesh()
    {
        mask.UpdateMesh();
    }
}
