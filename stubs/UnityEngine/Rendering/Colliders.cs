// Stand-in for UnityEngine's Collider, BoxCollider, CapsuleCollider and Collider2D (Unity engine, not served by
// any registry): shapes that hold their switch and size; the stand-in has no physics to test them against.
namespace UnityEngine
{
    public class Collider : Component
    {
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
    }

    public class BoxCollider : Collider
    {
        private Vector3 m_Center;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }
    }

    public class CapsuleCollider : Collider
    {
        private float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }
    }

    public class Collider2D : Behaviour
    {
    }
}
