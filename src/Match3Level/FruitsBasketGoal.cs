/*
 * Target total for the fruit basket goal, from the XML sum attribute.
 */
namespace Match3Level
{
    using System.Xml.Serialization;

    public class FruitsBasketGoal
    {
        [XmlAttribute("sum")]
        public int count;
    }
}
