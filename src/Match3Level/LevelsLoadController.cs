/*
 * Classes that System.Xml.Serialization fills from level XML. LevelsBalance is the root: it holds
 * one LevelBalance per level element, looked up by its file attribute. CellData describes one
 * board cell and LineData a row of cells; the small classes hold fruit spawn chances and goal
 * counts. An attribute missing from the XML leaves its field at the initializer. So gardenBox,
 * fruit, blockCol and cornCol read -1, and other fields read 0, false or null.
 */
using UnityEngine;
using System.Xml.Serialization;
using Match3Engine;


namespace Match3Level
{
    [XmlRoot("root")]
    public class LevelsBalance
    {
        [XmlElement("level")]
        public LevelBalance[] levels;

        /// <summary>
        /// Scans in order, comparing with string ==, which is ordinal and case-sensitive. The first
        /// match wins if ids repeat, and null comes back when none match.
        /// </summary>
        public LevelBalance GetLevelBalanceByLevelId(string levelId)
        {
            for (int i = 0; i < levels.Length; i++)
            {
                if (levelId == levels[i].levelId)
                    return levels[i];
            }

            return null;
        }
    }

    public class LevelBalance
    {
        [XmlAttribute("capacity")]
        public int capacity;

        /// <summary>
        /// GetLevelBalanceByLevelId matches against this attribute.
        /// </summary>
        [XmlAttribute("file")]
        public string levelId;

        [XmlAttribute("coins")]
        public int coins;

        /// <summary>
        /// steps and time are plain ints, and a level without the attribute gets 0.
        /// </summary>
        [XmlAttribute("steps")]
        public int steps;

        [XmlAttribute("time")]
        public int time;

        [XmlAttribute("level_version")]
        public int level_version;
    }

    public class CellData
    {
        /// <summary>
        /// XmlSerializer reads bool attributes as xs:boolean, so only true, false, 1 or 0 parse;
        /// any other text makes deserialization throw. The same holds for non-numeric text in int
        /// attributes.
        /// </summary>
        [XmlAttribute("cell")]
        public bool exists;

        [XmlAttribute("birth")]
        public bool birth;

        [XmlAttribute("collector")]
        public bool isColletor;

        [XmlAttribute("gardenBox")]
        public int gardenBox = -1;

        [XmlAttribute("fruitBox")]
        public bool isFruitBox;

        [XmlAttribute("rope")]
        public int locks;

        [XmlAttribute("blockFull")]
        public bool blockFull;

        [XmlAttribute("block")]
        public int block;

        [XmlAttribute("photo_frag")]
        public bool photoFrag;

        [XmlAttribute("ice")]
        public int ice;

        [XmlAttribute("addMove")]
        public int countFreeMoves;

        [XmlAttribute("borderL")]
        public bool borderLeft;

        [XmlAttribute("borderR")]
        public bool borderRight;

        [XmlAttribute("borderU")]
        public bool borderUpper;

        [XmlAttribute("borderD")]
        public bool borderDown;

        [XmlAttribute("streamNum")]
        public int streamNum;

        [XmlAttribute("streamLen")]
        public int streamLenght;

        [XmlAttribute("streamCel")]
        public bool streamCel;

        [XmlAttribute("rabbitHole")]
        public int rabbitHole;

        /// <summary>
        /// mud and colors stay raw attribute text and are not parsed here.
        /// </summary>
        [XmlAttribute("mud")]
        public string mud;

        [XmlAttribute("rock")]
        public bool rock;

        [XmlAttribute("star")]
        public bool star;

        [XmlAttribute("leaf")]
        public int leaf;

        [XmlAttribute("water")]
        public bool water;

        [XmlAttribute("whole")]
        public bool whole;

        [XmlAttribute("bombPower")]
        public int bombPower;

        [XmlAttribute("yogurt")]
        public int yogurt;

        [XmlAttribute("ladyBug")]
        public int ladyBug;

        [XmlAttribute("snail")]
        public bool snail;

        [XmlAttribute("catFunc")]
        public int catFunc;

        [XmlAttribute("lizardCol")]
        public int lizardColor;

        [XmlAttribute("lizardBirth")]
        public bool lizardBirth;

        [XmlAttribute("lizardExtBirth")]
        public bool lizardExtBirth;

        [XmlAttribute("width")]
        public int width;

        [XmlAttribute("height")]
        public int height;

        [XmlAttribute("afterIdleDelay")]
        public int afterIdleDelay;

        [XmlAttribute("afterLockingDelay")]
        public int afterLockingDelay;

        [XmlAttribute("afterMovingDelay")]
        public int afterMovingDelay;

        [XmlAttribute("sleepMoves")]
        public int sleepMoves;

        [XmlAttribute("movingSpeed")]
        public int movingSpeed;

        [XmlAttribute("turtle")]
        public bool turtle;

        [XmlAttribute("moveRight")]
        public bool moveRight;

        [XmlAttribute("colors")]
        public string colors;

        [XmlAttribute("fruitBasket")]
        public bool fruitBasket;

        [XmlAttribute("fruitsCount")]
        public int fruitsCount;

        [XmlAttribute("BubbleBottle")]
        public bool bubbleBottle;

        [XmlAttribute("fruit")]
        public int fruit = -1;

        [XmlAttribute("blockCol")]
        public int blockColor = -1;

        [XmlAttribute("cornCol")]
        public int cornColor = -1;
    }

    public class LineData
    {
        /// <summary>
        /// Each Clmn child becomes one cell in document order. A LineData built in code starts with
        /// zero cells, so Count is 0.
        /// </summary>
        [XmlElement("Clmn")]
        public CellData[] cells = new CellData[0];

        /// <summary>
        /// Indexes cells directly: an index outside 0 to Count-1 throws IndexOutOfRangeException,
        /// and the setter replaces the element in place.
        /// </summary>
        public CellData this[int index]
        {
            get
            {
                return cells[index];
            }
            set
            {
                cells[index] = value;
            }
        }

        public int Count
        {
            get
            {
                return cells.Length;
            }
        }
    }

    public class Fruits
    {
        /// <summary>
        /// probability is a raw int from the chance attribute; nothing here limits its range or
        /// makes the values add up to a total.
        /// </summary>
        [XmlAttribute("color")]
        public int num;

        [XmlAttribute("chance")]
        public int probability;
    }
    /// <summary>
    /// Goal1, Goal2 and Goal3 share one shape: the fruit attribute goes into colorId and sum into
    /// count.
    /// </summary>
    public class Goal1
    {
        [XmlAttribute("fruit")]
        public int colorId;

        [XmlAttribute("sum")]
        public int count;
    }

    public class Goal2
    {
        [XmlAttribute("fruit")]
        public int colorId;

        [XmlAttribute("sum")]
        public int count;
    }
    public class Goal3
    {
        [XmlAttribute("fruit")]
        public int colorId;

        [XmlAttribute("sum")]
        public int count;
    }

    /// <summary>
    /// StarGoal1 and StarGoal2 add chance and max_on_field to the goal shape, both plain ints with
    /// no range checks here.
    /// </summary>
    public class StarGoal1
    {
        [XmlAttribute("fruit")]
        public int colorId;

        [XmlAttribute("sum")]
        public int count;

        [XmlAttribute("chance")]
        public int chance;

        [XmlAttribute("max_on_field")]
        public int maxOnField;
    }

    public class StarGoal2
    {
        [XmlAttribute("fruit")]
        public int colorId;

        [XmlAttribute("sum")]
        public int count;

        [XmlAttribute("chance")]
        public int chance;

        [XmlAttribute("max_on_field")]
        public int maxOnField;
    }

    /// <summary>
    /// SnailGoal and BubbleGoal carry only a count, taken from the sum attribute.
    /// </summary>
    public class SnailGoal
    {
        [XmlAttribute("sum")]
        public int count;
    }

    public class BubbleGoal
    {
        [XmlAttribute("sum")]
        public int count;
    }
}
