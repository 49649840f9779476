using System;
using System.Xml;
using UnityEngine;


namespace XMLScriptableObjectTools
{
    /// <summary>
    /// A condition that mirrors DateTimeUtils.IsTimeOfDay for the configured time of day. It is
    /// recomputed on every Update. The time of day is read from a single XML child element.
    /// </summary>
    public class ConditionTimeOfDayAction : ScConditionBase
    {
        public TimeOfDay timeOfDay;

        public ConditionTimeOfDayAction()
        {

        }

        public override void Update()
       
        {
            // No caching happens here, so the state follows the clock frame by frame.
            _state = DateTimeUtils.IsTimeOfDay(timeOfDay);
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
                        case "timeofday":
                            // The text must match a TimeOfDay member name exactly, including case.
                            // On a mismatch the exception is caught, timeOfDay keeps its earlier
                            // value, and ReadXml returns false.
                            timeOfDay = (TimeOfDay) Enum.Parse(typeof (TimeOfDay), tagValue);
                            break;
                        default:
                            // Other tags are logged and have no effect.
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
