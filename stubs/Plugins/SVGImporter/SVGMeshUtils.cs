// Stand-in for SVG Importer's SVGMeshUtils: builds quad and polyline meshes, clones meshes, recolours meshes.
using UnityEngine;

namespace SVGImporter.Utils
{
    public enum ClosePathRule { NEVER }

    public static class SVGMeshUtils
    {
        public static Mesh Clone(Mesh mesh)
        {
            if (mesh == null)
                return null;
            // Mesh's array properties hand out and take in copies, as Unity's do.
            Mesh clone = Build(mesh.vertices, mesh.uv, mesh.colors32, mesh.triangles);
            clone.name = mesh.name;
            clone.uv2 = mesh.uv2;
            clone.normals = mesh.normals;
            clone.tangents = mesh.tangents;
            return clone;
        }

        // Setting the triangles recalculates the bounds, as in Unity.
        static Mesh Build(Vector3[] vertices, Vector2[] uv, Color32[] colors, int[] triangles)
        {
            Mesh mesh = new Mesh();
            mesh.vertices = vertices;
            mesh.uv = uv;
            mesh.colors32 = colors;
            mesh.triangles = triangles;
            return mesh;
        }

        // A size.x by size.y grid of hSegments x vSegments cells centred on anchorOffset, in one colour.
        public static Mesh Quad(Vector2 size, int hSegments, int vSegments, Vector3 anchorOffset, Color32 color)
        {
            hSegments = Mathf.Max(1, hSegments);
            vSegments = Mathf.Max(1, vSegments);
            int columns = hSegments + 1;
            int rows = vSegments + 1;
            Vector3[] vertices = new Vector3[columns * rows];
            Vector2[] uv = new Vector2[vertices.Length];
            Color32[] colors = new Color32[vertices.Length];
            for (int y = 0; y < rows; y++)
            {
                for (int x = 0; x < columns; x++)
                {
                    int i = y * columns + x;
                    float u = (float)x / hSegments;
                    float v = (float)y / vSegments;
                    vertices[i] = new Vector3((u - 0.5f) * size.x, (v - 0.5f) * size.y, 0f) + anchorOffset;
                    uv[i] = new Vector2(u, v);
                    colors[i] = color;
                }
            }
            int[] triangles = new int[hSegments * vSegments * 6];
            int t = 0;
            for (int y = 0; y < vSegments; y++)
            {
                for (int x = 0; x < hSegments; x++)
                {
                    int i = y * columns + x;
                    triangles[t++] = i;
                    triangles[t++] = i + columns;
                    triangles[t++] = i + columns + 1;
                    triangles[t++] = i;
                    triangles[t++] = i + columns + 1;
                    triangles[t++] = i + 1;
                }
            }
            return Build(vertices, uv, colors, triangles);
        }

        // A stroke of the given width along positions at z = depth, its colour going from colorA to colorB.
        public static Mesh VectorLine(Vector2[] positions, Color32 colorA, Color32 colorB, float depth, float width, ClosePathRule closePath)
        {
            if (positions == null || positions.Length < 2)
                return null;
            int count = positions.Length;
            Vector3[] vertices = new Vector3[count * 2];
            Color32[] colors = new Color32[count * 2];
            Vector2[] uv = new Vector2[count * 2];
            float halfWidth = width * 0.5f;
            for (int i = 0; i < count; i++)
            {
                Vector2 prev = positions[i > 0 ? i - 1 : i];
                Vector2 next = positions[i < count - 1 ? i + 1 : i];
                Vector2 dir = (next - prev).normalized;
                Vector2 normal = new Vector2(-dir.y, dir.x);
                float t = (float)i / (count - 1);
                Vector2 left = positions[i] + normal * halfWidth;
                Vector2 right = positions[i] - normal * halfWidth;
                vertices[i * 2] = new Vector3(left.x, left.y, depth);
                vertices[i * 2 + 1] = new Vector3(right.x, right.y, depth);
                Color c = Color.LerpUnclamped(colorA, colorB, t);
                colors[i * 2] = c;
                colors[i * 2 + 1] = c;
                uv[i * 2] = new Vector2(t, 1f);
                uv[i * 2 + 1] = new Vector2(t, 0f);
            }
            int[] triangles = new int[(count - 1) * 6];
            for (int i = 0; i < count - 1; i++)
            {
                int v = i * 2;
                int k = i * 6;
                triangles[k] = v;
                triangles[k + 1] = v + 2;
                triangles[k + 2] = v + 1;
                triangles[k + 3] = v + 1;
                triangles[k + 4] = v + 2;
                triangles[k + 5] = v + 3;
            }
            return Build(vertices, uv, colors, triangles);
        }
    }

    public static class SVGMeshExtensions
    {
        // Sets every vertex colour of the mesh to color.
        public static void ChangeMeshColor(this Mesh mesh, Color color)
        {
            if (mesh == null)
                return;
            int count = mesh.vertexCount;
            Color32[] colors = new Color32[count];
            Color32 c = color;
            for (int i = 0; i < count; i++)
                colors[i] = c;
            mesh.colors32 = colors;
        }
    }
}
