// Stand-in for UnityEngine.Renderer (Unity engine, not served by any registry): a component that would draw;
// here it only holds its switch, sorting and material. Reading "material" gives this renderer its own copy.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool m_Enabled = true;
        private Material m_SharedMaterial;
        // The instance id of the renderer whose own copy m_SharedMaterial is (0: none); a clone makes its own again.
        private int m_MaterialOwnerId;
        private int m_SortingOrder;
        private string m_SortingLayerName = "Default";

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material sharedMaterial
        {
            get { return m_SharedMaterial; }
            set
            {
                m_SharedMaterial = value;
                m_MaterialOwnerId = 0;
            }
        }

        public Material material
        {
            get
            {
                if (m_MaterialOwnerId != GetInstanceID() || m_SharedMaterial == null)
                {
                    m_SharedMaterial = m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material();
                    m_MaterialOwnerId = GetInstanceID();
                }
                return m_SharedMaterial;
            }
            set
            {
                m_SharedMaterial = value;
                m_MaterialOwnerId = GetInstanceID();
            }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = value ?? "Default"; }
        }

        // Seen when switched on, in an active object, and its position lies inside the view of an enabled camera.
        public bool isVisible
        {
            get
            {
                if (!m_Enabled || (object)gameObject == null || !gameObject.activeInHierarchy || m_Destroyed)
                    return false;
                Vector3 position = transform.position;
                foreach (Camera camera in Object.FindObjectsOfType<Camera>())
                {
                    if (camera.isActiveAndEnabled && camera.SeesPoint(position))
                        return true;
                }
                return false;
            }
        }
    }
}
