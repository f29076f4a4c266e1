// Stand-in for SVG Importer's asset option enums (SVGAssetFormat, SVGUseGradients, SVGMeshCompression); serialized numbers kept.
namespace SVGImporter
{
    public enum SVGAssetFormat { Opaque = 0, Transparent = 1, uGUI = 2 }

    public enum SVGUseGradients { Always, Auto, Never }

    public enum SVGMeshCompression { Off, Low, Medium, High }
}
