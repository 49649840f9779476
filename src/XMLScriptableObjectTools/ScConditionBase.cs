using System;
using System.Xml;
using UnityEngine;

namespace XMLScriptableObjectTools
{
    /// <summary>
    /// A condition of an ActionStage: Update recomputes _state from the game, GetState reports
    /// it. A condition can also read its parameters from an XML subtree.
    /// </summary>
    [Serializable]
    public class ScConditionBase : ScBase
    {
        [NonSerialized]
        protected bool _state;

        /// <summary>
        /// The condition a stage keeps for this node.
        /// </summary>
        public virtual ScConditionBase GetActionCondition()
        {
            return this;
        }

        public virtual void Update()
        {
        }

        public virtual bool GetState()
        {
            return _state;
        }

        /// <summary>
        /// Reads the condition's own parameters; the base has none to read.
        /// </summary>
        public virtual bool ReadXml(XmlReader subtree)
        {
            return true;
        }
    }
}
