using System;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

namespace XMLScriptableObjectTools
{
    /// <summary>
    /// A condition re-evaluated every Update by comparing LevelCount with the current match-3
    /// level. Its two parameters are read from XML child elements. Note the order of the
    /// comparison: Greater is true while the configured count exceeds the player's level. For
    /// example, with LevelCount 10 and level 7, Greater is true and Less is false.
    /// </summary>
    public class ConditionMatch3LevelAction : ScConditionBase
    {
        public int LevelCount;
        public CompareType CompareType;

        public ConditionMatch3LevelAction()
        {
        }

        public override void Update()
        
        {
            // If CompareType matches none of the three branches, _state keeps its previous value.
            if(CompareType == CompareType.Equal)
            {
                _state = LevelCount == GameController.Instance.GetMatch3Level();
            }
            else if(CompareType == CompareType.Greater)
            {
                _state = LevelCount > GameController.Instance.GetMatch3Level();
            }
            else if (CompareType == CompareType.Less)
            {
                _state = LevelCount < GameController.Instance.GetMatch3Level();
            }
        }

        public override bool ReadXml(XmlReader subtree)
        {
            // The base result is not checked. The return value depends only on the parsing below.
            base.ReadXml(subtree);
            string tagName = string.Empty;
            string tagValue = string.Empty;
            try
            {
                subtree.MoveToContent();
                // For each element it reads one more node and takes that node's Value as the
                // element's text.
                while (subtree.Read())
                {
                    if (subtree.NodeType != XmlNodeType.Element)
                        continue;
                    tagName = subtree.Name;
                    subtree.Read();
                    tagValue = subtree.Value;
                    switch (tagName)
                    {
                        case "match3level":
                            // int.Parse throws on non-numeric text. The catch below logs the error
                            // and returns false, while fields assigned earlier keep their new
                            // values.
                            LevelCount = int.Parse(tagValue);
                            break;
                        case "comparetype":
                            {
                                // The text must name a CompareType member (or its number), and
                                // case matters.
                                CompareType = (CompareType)Enum.Parse(typeof(CompareType), tagValue);
                            }
                            break;
                        default:
                            {
                                // Unknown tags are logged and skipped rather than failing the
                                // read.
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
