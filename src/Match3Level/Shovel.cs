/*
 * Spawn chance and field cap for shovels, from XML attributes.
 */
namespace Match3Level
{
    using System.Xml.Serialization;

    public class Shovel
    {
        [XmlAttribute("chance")]
        public int chance;

        [XmlAttribute("max_on_field")]
        public int max;
    }
}
