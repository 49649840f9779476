// Stand-in for UnityEngine.UI.BaseMeshEffect (Unity UI, not served by any registry): the base of components
// that change a Graphic's vertices in ModifyMesh.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }
}
