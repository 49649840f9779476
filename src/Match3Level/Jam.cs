/*
 * Jam spawn chance and field cap, plus the goal attribute, which binds to total.
 */
namespace Match3Level
{
    using System.Xml.Serialization;

    public class Jam
    {
        [XmlAttribute("chance")]
        public int chance;

        [XmlAttribute("max_on_field")]
        public int max;

        [XmlAttribute("goal")]
        public int total;
    }
}
