// Stand-in for SVG Importer's SVGAtlas: the shared gradient atlas (gradient list, atlas textures, shared materials), state only.
using System.Collections.Generic;
using UnityEngine;
using SVGImporter.Rendering;

namespace SVGImporter
{
    public class SVGAtlas
    {
        static SVGAtlas _instance;

        public static SVGAtlas Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new SVGAtlas();
                return _instance;
            }
        }

        public List<CCGradient> gradients = new List<CCGradient>();
        public List<Texture2D> atlasTextures = new List<Texture2D>();
        public Material opaqueSolid, transparentSolid, opaqueGradient, transparentGradient, ui, uiMask;

        public CCGradient AddGradient(CCGradient gradient, bool renderAtlasTexture = true)
        {
            gradient.index = gradients.Count;
            gradients.Add(gradient);
            // Adds only one blank 128x128 texture, whereas the plugin draws each gradient into its
            // atlas.
            if (renderAtlasTexture && atlasTextures.Count == 0)
                atlasTextures.Add(new Texture2D(128, 128));
            return gradient;
        }

        public void InitMaterials()
        {
            if (opaqueSolid == null) opaqueSolid = new Material(SVGShader.SolidColorOpaque);
            if (transparentSolid == null) transparentSolid = new Material(SVGShader.SolidColorAlphaBlended);
            if (opaqueGradient == null) opaqueGradient = new Material(SVGShader.GradientColorOpaque);
            if (transparentGradient == null) transparentGradient = new Material(SVGShader.GradientColorAlphaBlended);
            if (ui == null) ui = new Material(SVGShader.UI);
            if (uiMask == null) uiMask = new Material(SVGShader.UIMask);
        }
    }
}
