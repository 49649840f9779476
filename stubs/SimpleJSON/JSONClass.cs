// Stand-in for SimpleJSON's JSONClass (SimpleJSON for Unity, not served by any registry): a JSON object
// whose members keep the order they were added in.
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONClass : JSONNode
    {
        private readonly Dictionary<string, JSONNode> _members = new Dictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode node;
                return _members.TryGetValue(aKey, out node) ? node : new JSONLazyCreator(this, aKey);
            }
            set { _members[aKey] = value ?? JSONData.Null(); }
        }

        /// <summary>
        /// Reading out of range gives a lazy creator, not SimpleJSON's null; with no setter here,
        /// assigning by index throws, where SimpleJSON replaces the value at that position.
        /// </summary>
        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= _members.Count)
                    return new JSONLazyCreator(this, aIndex);
                int i = 0;
                foreach (JSONNode node in _members.Values)
                {
                    if (i++ == aIndex)
                        return node;
                }
                return null;
            }
        }

        public override int Count
        {
            get { return _members.Count; }
        }

        internal override bool IsNullLike
        {
            get { return false; }
        }

        // Yields each member as a KeyValuePair<string, JSONNode>.
        public IEnumerator GetEnumerator()
        {
            foreach (KeyValuePair<string, JSONNode> pair in _members)
                yield return pair;
        }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('{');
            bool first = true;
            foreach (KeyValuePair<string, JSONNode> pair in _members)
            {
                if (!first)
                    sb.Append(',');
                first = false;
                sb.Append('"').Append(Escape(pair.Key)).Append("\":");
                pair.Value.WriteTo(sb);
            }
            sb.Append('}');
        }
    }
}
