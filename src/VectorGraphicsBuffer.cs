/*
 * Inspector-assigned array of VrSVGAsset vector graphics for other components to read.
 */
using UnityEngine;
using UnityEngine.UI;

using SVGImporter;

public class VectorGraphicsBuffer : MonoBehaviour {

	public VrSVGAsset[] buffer;
}
