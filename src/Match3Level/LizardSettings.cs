/*
 * Lizard settings from XML. birth_delay and rebirth_delay bind to the two moves-count fields, goal
 * binds to squidLevelTarget, and max_on_field binds to maxOnField.
 */
namespace Match3Level
{
    using System.Xml.Serialization;

    public class LizardSettings
    {
        [XmlAttribute("birth_delay")]
        public int bornMovesCount;

        [XmlAttribute("rebirth_delay")]
        public int rebornMovesCount;

        [XmlAttribute("goal")]
        public int squidLevelTarget;

        [XmlAttribute("max_on_field")]
        public int maxOnField;
    }
}
