// Stand-in for SVG Importer's SVGUVModifier: a component holding the UV transform applied to its graphic.
using UnityEngine;
using SVGImporter.Rendering;

namespace SVGImporter
{
    public class SVGUVModifier : MonoBehaviour
    {
        public SVGTransform2D svgTransform = new SVGTransform2D();
    }
}
