// Stand-in for SVG Importer's SVGShader: the plugin's shaders looked up by name (only their names are read).
using UnityEngine;

namespace SVGImporter.Rendering
{
    public static class SVGShader
    {
        static Shader _solidColorOpaque, _solidColorAlphaBlended, _gradientColorOpaque, _gradientColorAlphaBlended, _ui, _uiMask;

        static Shader Get(ref Shader cache, string name)
        {
            if (cache == null)
                cache = Shader.Find(name);
            return cache;
        }

        public static Shader SolidColorOpaque { get { return Get(ref _solidColorOpaque, "SVG Importer/SolidColor/SolidColorOpaque"); } }
        public static Shader SolidColorAlphaBlended { get { return Get(ref _solidColorAlphaBlended, "SVG Importer/SolidColor/SolidColorAlphaBlended"); } }
        public static Shader GradientColorOpaque { get { return Get(ref _gradientColorOpaque, "SVG Importer/GradientColor/GradientColorOpaque"); } }
        public static Shader GradientColorAlphaBlended { get { return Get(ref _gradientColorAlphaBlended, "SVG Importer/GradientColor/GradientColorAlphaBlended"); } }
        public static Shader UI { get { return Get(ref _ui, "SVG Importer/UI"); } }
        public static Shader UIMask { get { return Get(ref _uiMask, "SVG Importer/UIMask"); } }
    }
}
