/*
 * Photo id plus x and y offsets for a photo fragment, read from XML attributes.
 */
namespace Match3Level
{
    using System.Xml.Serialization;

    public class PhotoFragment
    {
        [XmlAttribute("photo")]
        public string photoId;

        [XmlAttribute("offsetX")]
        public int offsetX;

        [XmlAttribute("offsetY")]
        public int offsetY;
    }
}
