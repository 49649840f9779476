// Stand-in for the JSONObject library for Unity (global namespace, not served by any registry): a JSON
// value built field by field (AddField/SetField/Add) or parsed from text (handed on to Newtonsoft.Json),
// written back as compact JSON by ToString().
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    private Type _type;
    private string _text;
    private readonly List<string> _keys = new List<string>();
    private readonly List<JSONObject> _list = new List<JSONObject>();

    public JSONObject()
    {
        _type = Type.NULL;
    }

    public JSONObject(Type t)
    {
        _type = t;
    }

    public JSONObject(string str)
    {
        using (var reader = new JsonTextReader(new StringReader(str)))
        {
            reader.DateParseHandling = DateParseHandling.None;
            CopyFrom(FromToken(JToken.ReadFrom(reader)));
        }
    }

    private static JSONObject Leaf(Type type, string text)
    {
        var leaf = new JSONObject(type);
        leaf._text = text;
        return leaf;
    }

    public void AddField(string name, string val)
    {
        AddField(name, val == null ? new JSONObject() : Leaf(Type.STRING, val));
    }

    public void AddField(string name, int val)
    {
        AddField(name, Leaf(Type.NUMBER, val.ToString(CultureInfo.InvariantCulture)));
    }

    public void AddField(string name, long val)
    {
        AddField(name, Leaf(Type.NUMBER, val.ToString(CultureInfo.InvariantCulture)));
    }

    public void AddField(string name, float val)
    {
        AddField(name, Leaf(Type.NUMBER, val.ToString("R", CultureInfo.InvariantCulture)));
    }

    public void AddField(string name, bool val)
    {
        AddField(name, Leaf(Type.BOOL, val ? "true" : "false"));
    }

    public void AddField(string name, JSONObject obj)
    {
        // Turning a node into an object drops its items here; the JSONObject library keeps them,
        // keying former array items by their index as text.
        if (_type != Type.OBJECT)
        {
            _type = Type.OBJECT;
            _keys.Clear();
            _list.Clear();
        }
        _keys.Add(name);
        // A null value becomes a JSON null here; the library ignores the call.
        _list.Add(obj ?? new JSONObject());
    }

    public void SetField(string name, long val)
    {
        int index = _keys.IndexOf(name);
        // An existing field is replaced in place here; the library removes it and adds it again at
        // the end.
        if (index < 0)
            AddField(name, val);
        else
            _list[index] = Leaf(Type.NUMBER, val.ToString(CultureInfo.InvariantCulture));
    }

    public void Add(string str)
    {
        Add(str == null ? new JSONObject() : Leaf(Type.STRING, str));
    }

    public void Add(JSONObject obj)
    {
        // Turning a node into an array drops its items here; the library keeps them. A null is
        // stored as a JSON null; the library ignores it.
        if (_type != Type.ARRAY)
        {
            _type = Type.ARRAY;
            _keys.Clear();
            _list.Clear();
        }
        _list.Add(obj ?? new JSONObject());
    }

    public override string ToString()
    {
        var sb = new StringBuilder();
        WriteTo(sb);
        return sb.ToString();
    }

    private void WriteTo(StringBuilder sb)
    {
        switch (_type)
        {
            case Type.OBJECT:
                sb.Append('{');
                for (int i = 0; i < _list.Count; i++)
                {
                    if (i > 0)
                        sb.Append(',');
                    sb.Append(JsonConvert.ToString(_keys[i])).Append(':');
                    _list[i].WriteTo(sb);
                }
                sb.Append('}');
                break;
            case Type.ARRAY:
                sb.Append('[');
                for (int i = 0; i < _list.Count; i++)
                {
                    if (i > 0)
                        sb.Append(',');
                    _list[i].WriteTo(sb);
                }
                sb.Append(']');
                break;
            case Type.STRING:
                sb.Append(JsonConvert.ToString(_text));
                break;
            case Type.NUMBER:
            case Type.BOOL:
                sb.Append(_text);
                break;
            default:
                sb.Append("null");
                break;
        }
    }

    private void CopyFrom(JSONObject other)
    {
        _type = other._type;
        _text = other._text;
        _keys.AddRange(other._keys);
        _list.AddRange(other._list);
    }

    private static JSONObject FromToken(JToken token)
    {
        switch (token.Type)
        {
            case JTokenType.Object:
                var obj = new JSONObject(Type.OBJECT);
                foreach (JProperty property in ((JObject)token).Properties())
                    obj.AddField(property.Name, FromToken(property.Value));
                return obj;
            case JTokenType.Array:
                var array = new JSONObject(Type.ARRAY);
                foreach (JToken item in (JArray)token)
                    array.Add(FromToken(item));
                return array;
            case JTokenType.Integer:
                return Leaf(Type.NUMBER, ((JValue)token).ToString(CultureInfo.InvariantCulture));
            case JTokenType.Float:
                return Leaf(Type.NUMBER, ((double)token).ToString("R", CultureInfo.InvariantCulture));
            case JTokenType.Boolean:
                return Leaf(Type.BOOL, (bool)token ? "true" : "false");
            case JTokenType.Null:
            case JTokenType.Undefined:
                return new JSONObject();
            default:
                return Leaf(Type.STRING, ((JValue)token).ToString(CultureInfo.InvariantCulture));
        }
    }
}
