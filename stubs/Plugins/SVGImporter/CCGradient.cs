// Stand-in for SVG Importer's CCGradient: a gradient entry with its slot index in the gradient atlas.
using System;

namespace SVGImporter.Rendering
{
    [Serializable]
    public class CCGradient
    {
        public int index;

        public CCGradient Clone()
        {
            return (CCGradient)MemberwiseClone();
        }
    }
}
