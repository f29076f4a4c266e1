/*
 * Stores settings for placing content on a path terrain: normal alignment, offset, snapping and
 * scale.
 */
using UnityEngine;

public class Ferr2D_Decorator : MonoBehaviour
{
    public Ferr2DT_PathTerrain terrain;
    public Transform content;
    [Range(0, 1)]
    public float alignToNormal;
    public Vector3 offset;
    public bool snapX, snapY;
    public Vector3 scale = Vector3.one;
}
