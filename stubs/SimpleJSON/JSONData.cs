// Stand-in for SimpleJSON's JSONData (SimpleJSON for Unity, not served by any registry): a leaf value
// (string, number, bool or null) kept as text, as SimpleJSON keeps it.
using System.Text;

namespace SimpleJSON
{
    /// <summary>
    /// A leaf whose kind decides how it is written: strings quoted after Escape, null as null,
    /// numbers and bools as their stored text; a null string becomes a null leaf.
    /// </summary>
    internal sealed class JSONData : JSONNode
    {
        private enum Kind { String, Number, Bool, Null }

        private Kind _kind;
        private string _text;

        private JSONData(Kind kind, string text)
        {
            _kind = kind;
            _text = text;
        }

        public static JSONData FromString(string text)
        {
            return text == null ? Null() : new JSONData(Kind.String, text);
        }

        public static JSONData FromNumber(string text)
        {
            return new JSONData(Kind.Number, text);
        }

        public static JSONData FromBool(bool value)
        {
            return new JSONData(Kind.Bool, value ? "true" : "false");
        }

        public static JSONData Null()
        {
            return new JSONData(Kind.Null, string.Empty);
        }

        public override string Value
        {
            get { return _text; }
            set { SetLeaf(FromString(value)); }
        }

        internal override bool IsNullLike
        {
            get { return _kind == Kind.Null; }
        }

        internal override void SetLeaf(JSONData data)
        {
            _kind = data._kind;
            _text = data._text;
        }

        internal override void WriteTo(StringBuilder sb)
        {
            switch (_kind)
            {
                case Kind.String:
                    sb.Append('"').Append(Escape(_text)).Append('"');
                    break;
                case Kind.Null:
                    sb.Append("null");
                    break;
                default:
                    sb.Append(_text);
                    break;
            }
        }
    }
}
