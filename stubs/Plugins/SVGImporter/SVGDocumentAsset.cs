// Stand-in for SVG Importer's SVGDocumentAsset: a ScriptableObject holding the source SVG text.
using UnityEngine;

namespace SVGImporter
{
    public class SVGDocumentAsset : ScriptableObject
    {
        [SerializeField]
        protected string _svgFile;

        public string svgFile { get { return _svgFile; } }
    }
}
