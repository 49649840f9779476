// Stand-in for SimpleJSON's JSONArray (SimpleJSON for Unity, not served by any registry): a JSON array.
// Setting an index past the end appends, as SimpleJSON does.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    /// <summary>
    /// Keeps items in order and writes them comma-separated; a null item is stored as a JSON null,
    /// and reading a missing index gives a lazy creator.
    /// </summary>
    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> _items = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= _items.Count)
                    return new JSONLazyCreator(this, aIndex);
                return _items[aIndex];
            }
            set
            {
                if (aIndex < 0 || aIndex >= _items.Count)
                    Add(value);
                else
                    _items[aIndex] = value ?? JSONData.Null();
            }
        }

        public override int Count
        {
            get { return _items.Count; }
        }

        internal override bool IsNullLike
        {
            get { return false; }
        }

        internal void Add(JSONNode node)
        {
            _items.Add(node ?? JSONData.Null());
        }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < _items.Count; i++)
            {
                if (i > 0)
                    sb.Append(',');
                _items[i].WriteTo(sb);
            }
            sb.Append(']');
        }
    }
}
