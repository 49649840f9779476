// Stand-in for UnityEngine's MeshFilter, MeshRenderer and SkinnedMeshRenderer (Unity engine, not served by
// any registry): the filter holds the mesh, the renderers hold what Renderer holds; nothing is drawn.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        private Mesh m_Mesh;

        public Mesh mesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }
}
