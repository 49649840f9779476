/*
 * Level-configuration types that System.Xml.Serialization fills from XML. Each public field maps
 * to a named XML attribute, and Treasure also holds repeated areal child elements. HelpBonusChips
 * supplies the chance and max that FireworkMiniLogic uses to spawn fireworks.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;


namespace Match3Level
{
    /// <summary>
    /// Shares its name with the engine's chip component but holds only a number and a probability
    /// read from attributes.
    /// </summary>
    public class Chip
    {
        [XmlAttribute("number")]
        public int num;
        [XmlAttribute("probability")]
        public int probability;
    }

    /// <summary>
    /// The three CollectChipTask types differ only in their attribute names, so each one reads its
    /// own numbered pair of colour and count.
    /// </summary>
    public class CollectChipTask1
    {
        [XmlAttribute("CollectChipColor1")]
        public int colorId;
        [XmlAttribute("CollectChipCount1")]
        public int count;
    }

    public class CollectChipTask2
    {
        [XmlAttribute("CollectChipColor2")]
        public int colorId;
        [XmlAttribute("CollectChipCount2")]
        public int count;
    }

    public class CollectChipTask3
    {
        [XmlAttribute("CollectChipColor3")]
        public int colorId;
        [XmlAttribute("CollectChipCount3")]
        public int count;
    }

    public class CarryChips
    {
        [XmlAttribute("chance")]
        public int chance;

        [XmlAttribute("max")]
        public int max;

        [XmlAttribute("total")]
        public int total;
    }

    public class TrashChips
    {
        [XmlAttribute("chance")]
        public int chance;
        [XmlAttribute("max")]
        public int max;
        [XmlAttribute("level")]
        public int level;
    }

    public class JellyfishOptions
    {
        [XmlAttribute("born_moves_count")]
        public int bornMovesCount;      // Lives before birth

        [XmlAttribute("re_born_moves_count")]
        public int rebornMovesCount;    // Lives before revive

        [XmlAttribute("squid_level_target")]
        public int squidLevelTarget;    // Jelly field level target jellyshere lives

        [XmlAttribute("max_on_field")]
        public int maxOnField;       // Max in level jellyshere
    }

    public class WhirlpoolOptions
    {
        [XmlAttribute("moves_to_rotation")]
        public int movesToRotation;       // Keeps moves to rotation       

        [XmlAttribute("step_size")]
        public int stepSize;       // Rotation step        
    }

    public class HelpBonusChips
    {
        [XmlAttribute("chance")]
        public int chance;

        [XmlAttribute("max")]
        public int max;
    }

    /// <summary>
    /// The field names differ from the XML names: charge reads activationCharge and angle reads
    /// orientDegrees.
    /// </summary>
    public class LawnMower
    {
        [XmlAttribute("x")] public int xPos;
        [XmlAttribute("y")] public int yPos;
        [XmlAttribute("color")] public int color;
        [XmlAttribute("activationCharge")] public int charge;
        [XmlAttribute("orientDegrees")] public int angle;
    }

    public class Areal
    {
        [XmlAttribute("x")]
        public int x;

        [XmlAttribute("y")]
        public int y;
    }

    public class Treasure
    {
        [XmlAttribute("x")]
        public int x;

        [XmlAttribute("y")]
        public int y;

        [XmlAttribute("type")]
        public int type;

        /// <summary>
        /// Each areal child element becomes one Areal entry with its own x and y.
        /// </summary>
        [XmlElement("areal")]
        public Areal[] areals;
    }

    public class Plague
    {

    }
}
