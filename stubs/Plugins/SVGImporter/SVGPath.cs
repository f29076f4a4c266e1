// Stand-in for SVG Importer's SVGPath: a serializable collider outline; nothing here reads its points, so it holds none.
using System;

[Serializable]
public class SVGPath
{
}
