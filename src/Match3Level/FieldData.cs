/*
 * Defines the XML shape of a level. A root element named root wraps one Level element, whose
 * attributes, goal and settings elements, and Row elements map onto FieldData. Width, height and
 * chipCount are derived from the rows and the fruit list rather than stored.
 */
namespace Match3Level
{
    using System.Xml.Serialization;

    [XmlRoot("root")]
    public class LevelData
    {
        public const string MUD_COINS = "coins";

        public const string MUD_BLOCK = "block";

        public const string MUD_BOMB = "bomb";

        public const string MUD_FLASH = "flash";

        [XmlElement("Level")]
        public FieldData levelData;
    }
}

namespace Match3Level
{
    using System.Xml.Serialization;

    public class FieldData
    {
        /// <summary>
        /// With no attribute, XmlSerializer maps this public field to a child element of the same
        /// name, and the same applies to fixedTasks.
        /// </summary>
        public string LevelId;

        [XmlArray("ColorBottleSettings")]
        [XmlArrayItem("ColorBottle")]
        public ColorBottleData[] colorBottles;

        [XmlAttribute("complexity")]
        public int complexity;

        [XmlElement("GoalYogurt")]
        public GoalYogurt yogurt;

        public bool fixedTasks;

        [XmlElement("FruitsBasketGoal")]
        public FruitsBasketGoal fruitsBasketGoal;

        [XmlArray("Fruits")]
        [XmlArrayItem("fruit")]
        public Fruits[] fruits;

        [XmlElement("Goal1")]
        public Goal1 goal1;

        [XmlElement("Goal2")]
        public Goal2 goal2;

        [XmlElement("Goal3")]
        public Goal3 goal3;

        [XmlElement("Jam")]
        public Jam jam;

        [XmlElement("LizardSettings")]
        public LizardSettings lizardSettings;

        [XmlElement("CornSettings")]
        public CornSettings cornSettings;

        [XmlElement("PhotoFragment")]
        public PhotoFragment photoFragment;

        [XmlArray("RollerSettings")]
        [XmlArrayItem("Roller")]
        public RollerSettings[] rollerSettings;

        [XmlElement("Nuts")]
        public Nuts nuts;

        [XmlElement("SnailGoal")]
        public SnailGoal snailGoal;

        [XmlElement("StarGoal1")]
        public StarGoal1 starGoal1;

        [XmlElement("StarGoal2")]
        public StarGoal2 starGoal2;

        [XmlElement("Shovel")]
        public Shovel shovel;

        [XmlElement("TurtleGoal")]
        public TurtleGoal turtleGoal;

        [XmlElement("BubbleGoal")]
        public BubbleGoal bubbleGoal;

        [XmlElement("HelpBonusChips")]
        public HelpBonusChips helpBonusChips;

        public int width
        {
            get
            {
                // Cell count of the first row. It assumes at least one row exists and that all
                // rows share this length; with no rows, lines[0] throws.
                return this.lines[0].Count;
            }
        }

        public int height
        {
            get
            {
                // Number of Row elements.
                return this.lines.Length;
            }
        }

        public int chipCount
        {
            get
            {
                // Number of fruit entries in the Fruits array.
                return this.fruits.Length;
            }
        }

        /// <summary>
        /// Row elements in document order. GetCell indexes them by y.
        /// </summary>
        [XmlElement("Row")]
        public LineData[] lines;

        /// <summary>
        /// Picks row y, then cell x within it, with no bounds checks. For example, GetCell(2, 0) is
        /// the third cell of the first row.
        /// </summary>
        public CellData GetCell(int x, int y)
        {
            return this.lines[y].cells[x];
        }
    }
}
