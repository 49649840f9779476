/*
 * One roller entry, all from XML attributes: its angle, the fruit colour (bound to color), the
 * capacity (bound to charge), and its grid position.
 */
namespace Match3Level
{
    using System.Xml.Serialization;

    public class RollerSettings
    {
        [XmlAttribute("angle")]
        public int angle;

        [XmlAttribute("fruit")]
        public int color;

        [XmlAttribute("capacity")]
        public int charge;

        [XmlAttribute("x")]
        public int xPos;

        [XmlAttribute("y")]
        public int yPos;
    }
}
