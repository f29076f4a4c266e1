// Stand-in for SVG Importer's asset option enums (SVGAssetFormat, SVGUseGradients, SVGMeshCompression); serialized numbers kept.
namespace SVGImporter
{
    public enum SVGAssetFormat { Transparent = 1, uGUI = 2 }

    public enum SVGUseGradients { }

    public enum SVGMeshCompression { }
}
