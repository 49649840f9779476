// Stand-in for UnityEngine.Mesh (Unity engine, not served by any registry): vertex, index, uv and colour arrays,
// with normals and bounds worked out from the vertices and triangles on request.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        private int[] m_Triangles = new int[0];
        private Vector2[] m_Uv = new Vector2[0];
        private Color[] m_Colors = new Color[0];
        private Vector3 m_BoundsMin;
        private Vector3 m_BoundsMax;

        public Mesh()
        {
        }

        // Arrays are copied in and out, as the engine does.
        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set
            {
                // Here the setter takes a vertex array of any length, even one shorter than the
                // current triangles need. Unity logs an error and keeps the old vertices when the
                // new array has fewer vertices than the triangles reference, so code that passes
                // here can fail there unless it calls Clear first.
                m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
                RecalculateBounds();
            }
        }

        public int[] triangles
        {
            get { return (int[])m_Triangles.Clone(); }
            set
            {
                int[] triangles = value ?? new int[0];
                if (triangles.Length % 3 != 0)
                {
                    Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
                    return;
                }
                foreach (int index in triangles)
                {
                    if (index < 0 || index >= m_Vertices.Length)
                    {
                        Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
                        return;
                    }
                }
                m_Triangles = (int[])triangles.Clone();
            }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])m_Uv.Clone(); }
            set { m_Uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        public Color[] colors
        {
            get { return (Color[])m_Colors.Clone(); }
            set { m_Colors = value == null ? new Color[0] : (Color[])value.Clone(); }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])m_Normals.Clone(); }
        }

        public Bounds bounds
        {
            get
            {
                return new Bounds((m_BoundsMin + m_BoundsMax) * 0.5f, m_BoundsMax - m_BoundsMin);
            }
        }

        // Empties the mesh, so that new vertices and triangles of any count can be set.
        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Normals = new Vector3[0];
            m_Triangles = new int[0];
            m_Uv = new Vector2[0];
            m_Colors = new Color[0];
            RecalculateBounds();
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                m_BoundsMin = Vector3.zero;
                m_BoundsMax = Vector3.zero;
                return;
            }
            m_BoundsMin = m_Vertices[0];
            m_BoundsMax = m_Vertices[0];
            foreach (Vector3 v in m_Vertices)
            {
                m_BoundsMin = new Vector3(Mathf.Min(m_BoundsMin.x, v.x), Mathf.Min(m_BoundsMin.y, v.y), Mathf.Min(m_BoundsMin.z, v.z));
                m_BoundsMax = new Vector3(Mathf.Max(m_BoundsMax.x, v.x), Mathf.Max(m_BoundsMax.y, v.y), Mathf.Max(m_BoundsMax.z, v.z));
            }
        }

        // Each vertex normal is the normalized sum of the face normals of the triangles that use it.
        public void RecalculateNormals()
        {
            Vector3[] normals = new Vector3[m_Vertices.Length];
            for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
            {
                int a = m_Triangles[i];
                int b = m_Triangles[i + 1];
                int c = m_Triangles[i + 2];
                Vector3 face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                normals[a] += face;
                normals[b] += face;
                normals[c] += face;
            }
            for (int i = 0; i < normals.Length; i++)
                normals[i] = normals[i].normalized;
            m_Normals = normals;
        }
    }
}
