// Stand-in for UnityEngine.Behaviour (Unity engine, not served by any registry): a component that can be
// switched on and off; switching calls OnEnable/OnDisable through the player loop.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                Engine.UpdateEnabledState(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && (object)m_GameObject != null && m_GameObject.activeInHierarchy && !m_Destroyed; }
        }

        internal override bool IsEnabledSelf { get { return m_Enabled; } }
    }
}
