/*
 * A condition that is true once the current chapter has reached a minimum location and day. Either
 * the chapter's location index is past LocationIndex, or it is equal and the current day's id is
 * at least DayNo. Both thresholds come from XML child elements.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;


namespace XMLScriptableObjectTools
{
    public class ConditionMinQuestsProgressAction : ScConditionBase
    {
        public int LocationIndex;
        public int DayNo;

        public ConditionMinQuestsProgressAction()
        {

        }

        public override void Update()
        
        {
            Chapter chapter = QuestSystem.Instance.GetCurrentChapter();
            // Any later location passes regardless of day. For example, with thresholds 2 and 3,
            // location 3 on day 1 is true.
            if (chapter.LocationIndex > LocationIndex)
            {
                _state = true;
                return;
            }

            if (chapter.LocationIndex == LocationIndex)
            {
                // At the same location, the day decides. With thresholds 2 and 3, day 5 is true
                // and day 1 is false.
                int currentDayID = chapter.GetCurrentDay().Id;

                if (currentDayID >= DayNo)
                {
                    _state = true;
                    return;
                }
            }
            // An earlier location, or an earlier day at the same location, ends here as false.
            _state = false;
        }

        public override bool ReadXml(XmlReader subtree)
        {
            base.ReadXml(subtree);

            string tagName = string.Empty;
            string tagValue = string.Empty;

            try
            {
                subtree.MoveToContent();

                // Each element's text is taken from the node read right after its start tag.
                while (subtree.Read())
                {
                    if (subtree.NodeType != XmlNodeType.Element)
                        continue;

                    tagName = subtree.Name;
                    subtree.Read(); 
                    tagValue = subtree.Value;
                   
                    switch (tagName)
                    {
                        case "minlocation":
                            // Convert.ToInt32 throws on non-numeric text. The catch then logs the
                            // message and returns false.
                            LocationIndex = Convert.ToInt32(tagValue);
                            break;

                        case "minday":
                            DayNo = Convert.ToInt32(tagValue);
                            break;

                        default:
                            // Unrecognised tags are only logged.
                            Debug.LogFormat("Unknown parameter: {0} : {1}", tagName, tagValue);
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
