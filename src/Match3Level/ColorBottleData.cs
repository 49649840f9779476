/*
 * XML-bound data for one colour bottle: its capacity, grid x and y from attributes, and the
 * repeated colorEnumeration elements.
 */
namespace Match3Level
{
    using System.Xml.Serialization;

    public class ColorBottleData
    {
        [XmlAttribute("capacity")]
        public int capacity;

        [XmlAttribute("x")]
        public int xPos;

        [XmlAttribute("y")]
        public int yPos;

        [XmlElement("colorEnumeration")]
        public int[] colorEnumeration;
    }
}
