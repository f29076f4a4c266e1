// Stand-in for Unity's Mesh and MeshFilter (UnityEngine.CoreModule): vertex data kept, bounds and normals computed.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] m_vertices = new Vector3[0];
        private Vector3[] m_normals = new Vector3[0];
        private Vector4[] m_tangents = new Vector4[0];
        private Vector2[] m_uv = new Vector2[0], m_uv2 = new Vector2[0], m_uv3 = new Vector2[0], m_uv4 = new Vector2[0];
        private Color32[] m_colors = new Color32[0];
        private List<int[]> m_subMeshes = new List<int[]> { new int[0] };

        public Bounds bounds { get; set; }
        internal MeshFilter owner;   // the filter whose own copy this is (MeshFilter.mesh)

        private static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();

        public Vector3[] vertices { get => Copy(m_vertices); set => m_vertices = Copy(value); }
        public Vector3[] normals { get => Copy(m_normals); set => m_normals = Copy(value); }
        public Vector4[] tangents { get => Copy(m_tangents); set => m_tangents = Copy(value); }
        public Vector2[] uv { get => Copy(m_uv); set => m_uv = Copy(value); }
        public Vector2[] uv2 { get => Copy(m_uv2); set => m_uv2 = Copy(value); }
        public Vector2[] uv3 { get => Copy(m_uv3); set => m_uv3 = Copy(value); }
        public Vector2[] uv4 { get => Copy(m_uv4); set => m_uv4 = Copy(value); }
        public Color32[] colors32 { get => Copy(m_colors); set => m_colors = Copy(value); }

        public Color[] colors
        {
            get
            {
                var c = new Color[m_colors.Length];
                for (int i = 0; i < c.Length; i++) c[i] = m_colors[i];
                return c;
            }
            set
            {
                m_colors = new Color32[value == null ? 0 : value.Length];
                for (int i = 0; i < m_colors.Length; i++) m_colors[i] = value[i];
            }
        }

        public int vertexCount => m_vertices.Length;

        public int subMeshCount
        {
            get => m_subMeshes.Count;
            set
            {
                while (m_subMeshes.Count < value) m_subMeshes.Add(new int[0]);
                if (value >= 1 && m_subMeshes.Count > value) m_subMeshes.RemoveRange(value, m_subMeshes.Count - value);
            }
        }

        public int[] triangles
        {
            get
            {
                var all = new List<int>();
                foreach (var s in m_subMeshes) all.AddRange(s);
                return all.ToArray();
            }
            set
            {
                m_subMeshes = new List<int[]> { Copy(value) };
                RecalculateBounds();
            }
        }

        public void SetTriangles(int[] triangles, int submesh)
        {
            // A submesh index past the end grows subMeshCount here; Unity reports an out-of-bounds
            // submesh index as an error and does not add submeshes.
            if (submesh >= m_subMeshes.Count) subMeshCount = submesh + 1;
            m_subMeshes[submesh] = Copy(triangles);
            RecalculateBounds();
        }

        public void Clear() => Clear(false);

        public void Clear(bool keepVertexLayout)
        {
            m_vertices = new Vector3[0];
            m_normals = new Vector3[0];
            m_tangents = new Vector4[0];
            m_uv = new Vector2[0]; m_uv2 = new Vector2[0]; m_uv3 = new Vector2[0]; m_uv4 = new Vector2[0];
            m_colors = new Color32[0];
            m_subMeshes = new List<int[]> { new int[0] };
            bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            var min = m_vertices[0];
            var max = m_vertices[0];
            foreach (var v in m_vertices)
            {
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        public void RecalculateNormals()
        {
            var n = new Vector3[m_vertices.Length];
            foreach (var tris in m_subMeshes)
                for (int i = 0; i + 2 < tris.Length; i += 3)
                {
                    int a = tris[i], b = tris[i + 1], c = tris[i + 2];
                    if (a >= n.Length || b >= n.Length || c >= n.Length) continue;
                    var face = Vector3.Cross(m_vertices[b] - m_vertices[a], m_vertices[c] - m_vertices[a]);
                    n[a] += face; n[b] += face; n[c] += face;
                }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_normals = n;
        }

        internal Mesh Duplicate()
        {
            return new Mesh
            {
                m_vertices = m_vertices, m_normals = m_normals, m_tangents = m_tangents,
                m_uv = m_uv, m_uv2 = m_uv2, m_uv3 = m_uv3, m_uv4 = m_uv4, m_colors = m_colors,
                m_subMeshes = new List<int[]>(m_subMeshes), bounds = bounds
            };
        }
    }

    public class MeshFilter : Component
    {
        private Mesh m_mesh;

        public Mesh sharedMesh
        {
            get => m_mesh;
            set => m_mesh = value;
        }

        // Like Unity, reading mesh gives this filter its own copy of a shared mesh once (an empty one if none).
        public Mesh mesh
        {
            get
            {
                if (m_mesh == null) m_mesh = new Mesh { owner = this };
                else if (m_mesh.owner != this)
                {
                    var copy = m_mesh.Duplicate();
                    copy.name = m_mesh.name + " Instance";
                    copy.owner = this;
                    m_mesh = copy;
                }
                return m_mesh;
            }
            set
            {
                m_mesh = value;
                if (value != null) value.owner = this;
            }
        }
    }
}
