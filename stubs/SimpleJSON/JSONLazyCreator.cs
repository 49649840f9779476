// Stand-in for SimpleJSON's JSONLazyCreator (SimpleJSON for Unity, not served by any registry): what
// reading a missing key or index returns. It compares equal to null and converts to defaults; assigning
// through it creates the entry in its parent (and the parent itself, when that was missing too).
using System;
using System.Text;

namespace SimpleJSON
{
    internal sealed class JSONLazyCreator : JSONNode
    {
        private readonly JSONNode _parent;
        private readonly string _key;
        private readonly int _index;

        public JSONLazyCreator(JSONNode parent, string key)
        {
            _parent = parent;
            _key = key;
            _index = -1;
        }

        public JSONLazyCreator(JSONNode parent, int index)
        {
            _parent = parent;
            _index = index;
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
            set
            {
                var created = new JSONClass();
                created[aKey] = value;
                Attach(created);
            }
        }

        public override JSONNode this[int aIndex]
        {
            get { return new JSONLazyCreator(this, aIndex); }
            set
            {
                var created = new JSONArray();
                created.Add(value);
                Attach(created);
            }
        }

        public override JSONArray AsArray
        {
            get { return new JSONArray(); }
        }

        internal override void SetLeaf(JSONData data)
        {
            Attach(data);
        }

        private void Attach(JSONNode node)
        {
            if (_parent is JSONLazyCreator || _parent is JSONClass)
            {
                if (_key != null)
                    _parent[_key] = node;
                else
                    _parent[_index] = node;
            }
            else if (_parent is JSONArray)
            {
                _parent[_index] = node;
            }
            else
            {
                throw new InvalidOperationException("This JSON node cannot take members.");
            }
        }

        internal override void WriteTo(StringBuilder sb)
        {
        }
    }
}
