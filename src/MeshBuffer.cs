/*
 * Inspector-assigned array of meshes for other components to read.
 */
using UnityEngine;
using UnityEngine.UI;


public class MeshBuffer : MonoBehaviour 
{
    public Mesh[] buffer;
}
