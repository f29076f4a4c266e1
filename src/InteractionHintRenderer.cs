/*
 * Draws a flat quad mesh for InteractionHint. Awake builds it from the serialized size and color
 * and gives it sorting order 1000. The color and size setters update that mesh, and Move positions
 * it in the XY plane.
 */
using UnityEngine;
using SVGImporter;
using SVGImporter.Utils;

/// <summary>
/// This script is not meant to be used with other objects, just with <see cref="InteractionHint"/>
/// </summary>
/// <seealso cref="InteractionHint"/>
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class InteractionHintRenderer : MonoBehaviour
{
    protected MeshFilter mf;
    protected MeshRenderer mr;

    [SerializeField]
    protected Color _color = Color.white;
    public Color color{
        get{ return _color; }
        set {
            // Equal values return early, which skips the mesh work.
            if (_color == value)
                return;
            _color = value;
            // Recolors the existing mesh in place and depends on mf, which is assigned in Awake.
            mf.mesh.ChangeMeshColor (_color);
        }
    }
    [SerializeField]
    protected Vector2 _size = Vector2.one;
    public Vector2 size{
        get{ return _size; }
        set {
            if (_size == value)
                return;
            _size = value;
            // A size change rebuilds the whole quad, carrying the current color over into the new
            // mesh.
            mf.mesh = SVGMeshUtils.Quad (_size, 1,1, Vector3.zero, _color);
        }
    }

    private void Init()
    {
        mf = GetComponent<MeshFilter>();
        mr = GetComponent<MeshRenderer>();
        mr.sortingOrder = 1000;
        mr.sortingLayerID = 1000;
        mf.mesh = SVGMeshUtils.Quad (_size, 1, 1, Vector3.zero, _color);
    }
    void Awake ()
    {
        Init();
    }

    public void Move( Vector2 position)
    {
        // Keeps the existing z, so only the 2D position changes.
        Vector3 v = transform.position;
        v.x = position.x;
        v.y = position.y;
        transform.position = v;
    }
}
