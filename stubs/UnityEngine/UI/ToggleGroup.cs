// Stand-in for UnityEngine.UI.ToggleGroup (Unity UI, not served by any registry): keeps at most one of its
// enabled toggles on.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;
        private readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (Toggle other in Members())
                if (other != toggle)
                    other.Set(false, sendCallback);
        }

        public bool AnyTogglesOn()
        {
            return Array.Exists(Members(), t => t.isOn);
        }

        public void SetAllTogglesOff(bool sendCallback = true)
        {
            bool oldAllowSwitchOff = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            foreach (Toggle toggle in Members())
                toggle.Set(false, sendCallback);
            m_AllowSwitchOff = oldAllowSwitchOff;
        }

        // The registered toggles that still name this group (a copy made by Instantiate may have listed
        // toggles that belong to the original group).
        private Toggle[] Members()
        {
            return m_Toggles.FindAll(t => t != null && t.group == this).ToArray();
        }

        internal void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle))
                m_Toggles.Add(toggle);
        }

        internal void UnregisterToggle(Toggle toggle)
        {
            m_Toggles.Remove(toggle);
        }
    }
}
