// Stand-in for SVG Importer's SVGPath: a serializable collider outline (list of points).
using System;
using UnityEngine;

[Serializable]
public class SVGPath
{
    public Vector2[] points;
}
