/*
 * Target count for the turtle goal, from the XML sum attribute.
 */
namespace Match3Level
{
    using System.Xml.Serialization;

    public class TurtleGoal
    {
        [XmlAttribute("sum")]
        public int count;
    }
}
