using System;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

namespace XMLScriptableObjectTools
{
    /// <summary>
    /// A condition that is true while the game's winning streak is at least minValue. It is
    /// recomputed every Update. The threshold comes from one XML child element.
    /// </summary>
    public class ConditionWinningStreakAction : ScConditionBase
    {
        public int minValue;

        public ConditionWinningStreakAction()
        {
        }

        public override void Update()    
        {
            // The comparison is inclusive. With minValue 3, a streak of 3 is true and a streak of
            // 2 is false.
            _state = GameController.Instance.GetWinningStreakValue() >= minValue;
        }

        public override bool ReadXml(XmlReader subtree)
        {
            base.ReadXml(subtree);
            string tagName = string.Empty;
            string tagValue = string.Empty;
            try
            {
                subtree.MoveToContent();
                while (subtree.Read())
                {
                    if (subtree.NodeType != XmlNodeType.Element)
                        continue;
                    tagName = subtree.Name;
                    subtree.Read();
                    tagValue = subtree.Value;
                    switch (tagName)
                    {
                        case "minvalue":
                            // Non-numeric text makes Convert.ToInt32 throw. The catch logs it and
                            // returns false, leaving minValue unchanged.
                            minValue = Convert.ToInt32(tagValue);
                            break;
                        default:
                            {
                                // Unknown tags are logged, and reading continues with the next
                                // element.
                                Debug.LogFormat("Unknown parameter: {0} : {1}", tagName, tagValue);
                            }
                            break;
                    }

                }
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
                return false;
            }
        }
    }
}
