/*
 * Binds one member of T to JSON through getter and setter delegates for the GameDevWare
 * serializer. Serialize asks IgnoreSerialization first and writes the member name and value only
 * when it returns false; Deserialize reads the current token, resolves a type serializer from the
 * reader context and passes the result, or null for a JSON null, to the setter. Subclasses differ
 * in what they treat as empty and how they write the value; the Ext variants take a typed getter
 * and leave the base object getter null.
 */
using System;
using GameDevWare.Serialization;

public class BoolDataMemberSerializer<T> : DataMemberSerializer<T>
{
    public BoolDataMemberSerializer(Func<T, object> getter, Action<T, object> setter)
        : base(getter, setter, typeof(bool))
    {
    }

    protected override void WriteValue(T obj, IJsonWriter writer)
    {
        // The getter must return a boxed bool; any other value makes the cast throw
        // InvalidCastException.
        writer.WriteBoolean((bool)this._getter(obj));
    }

    public override bool IgnoreSerialization(T obj)
    {
        // False counts as empty, so only true values are written.
        return !(bool)this._getter(obj);
    }
}

public class BoolExtDataMemberAttribute : Attribute
{
    public readonly string name;

    public BoolExtDataMemberAttribute(string pName)
        : base()
    {
        this.name = pName;
    }
}

public class BoolExtDataMemberSerializer<T> : DataMemberSerializer<T>
{
    private Func<T, bool> _boolGetter;

    public BoolExtDataMemberSerializer(Func<T, bool> getter, Action<T, object> setter)
        : base(null, setter, typeof(bool))
    {
        // The typed getter returns bool without boxing; the base getter stays null, which works
        // because both methods here that read a value override the ones that use it.
        this._boolGetter = getter;
    }

    public override bool IgnoreSerialization(T obj)
    {
        return !_boolGetter(obj);
    }

    protected override void WriteValue(T obj, IJsonWriter writer)
    {
        bool value = _boolGetter(obj);
        writer.WriteBoolean(value);
    }
}

public class DataMemberSerializer<T>
{
    protected Func<T, object> _getter;
    protected Action<T, object> _setter;
    protected Type _serializeType;
    protected Type _deserializeType;

    public DataMemberSerializer(Func<T, object> getter, Action<T, object> setter, Type type)
    {
        this._getter = getter;
        this._setter = setter;
        // Both types start equal; subclasses may replace _deserializeType afterwards.
        this._serializeType = type;
        this._deserializeType = type;
    }

    public void Deserialize(T obj, IJsonReader reader)
    {
        if (null == reader)
            throw new ArgumentNullException("reader");

        Type deserializeType = this._deserializeType;
        // A declared type of object defers to the type of the value the reader is positioned on.
        if (deserializeType == typeof(object))
            deserializeType = reader.Value.Type;

        object value = null;
        // For a JSON null no type serializer is consulted and the setter receives null.
        if (reader.Token != JsonToken.Null)
        {
            var typeSerializer = reader.Context.GetSerializerForType(deserializeType);
            value = typeSerializer.Deserialize(reader);
        }

        _setter(obj, value);
    }

    public void Serialize(T obj, string memberName, IJsonWriter writer)
    {
        if (null == writer)
            throw new ArgumentNullException("writer");

        // Skipping before WriteMember keeps the output from holding a member name without a value.
        if (IgnoreSerialization(obj))
            return;

        writer.WriteMember(memberName);
        WriteValue(obj, writer);
    }

    protected virtual void WriteValue(T obj, IJsonWriter writer)
    {
        var value = _getter(obj);
        // The type hint is _deserializeType; ExtendedDataMemberSerializer replaces it and reaches
        // here when no conversion is needed.
        writer.WriteValue(value, _deserializeType);
    }

    public virtual bool IgnoreSerialization(T obj)
    {
        return false;
    }
}

public class DictionaryDataMemberInfo : UnityEngine.MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}

public class ExtendedDataMemberAttribute : Attribute
{
    public readonly string name;
    public readonly Type type;
    public readonly Type overrideDeserializeType;
    public readonly DataMemberSerializationOptions options;

    /// <summary>
    /// With no options given, members default to SerializeNotEmpty, so ExtendedDataMemberSerializer
    /// leaves out zero, empty or null values.
    /// </summary>
    public ExtendedDataMemberAttribute(string pName, Type pType = null, DataMemberSerializationOptions pOptions = DataMemberSerializationOptions.SerializeNotEmpty, Type pOverrideDeserializeType = null)
        : base()
    {
        this.name = pName;
        this.type = pType;
        this.options = pOptions;
        this.overrideDeserializeType = pOverrideDeserializeType;
    }

    public ExtendedDataMemberAttribute(string pName, DataMemberSerializationOptions pOptions)
        : this(pName, null, pOptions)
    {
    }
}

public class ExtendedDataMemberSerializer<T> : DataMemberSerializer<T>
{
    private DataMemberSerializationOptions _options;
    private Type _propertyType;
    private TypeCode _typeCode;

    public ExtendedDataMemberSerializer(Func<T, object> getter, Action<T, object> setter, Type propertyType, Type serializeType, Type deserializeType, DataMemberSerializationOptions options)
        : base(getter, setter, serializeType)
    {
        this._propertyType = propertyType;
        this._options = options;
        // For an enum property Type.GetTypeCode yields its underlying integer code, so an
        // int-based enum falls into the Int32 case below; a null property type falls back to the
        // serialize type.
        this._typeCode = Type.GetTypeCode(propertyType ?? serializeType);
        this._deserializeType = deserializeType;
    }

    public override bool IgnoreSerialization(T obj)
    {
        // DoNotSerialize wins over every other option.
        if ((_options & DataMemberSerializationOptions.DoNotSerialize) != 0)
            return true;

        if ((_options & DataMemberSerializationOptions.SerializeNotEmpty) != 0)
        {
            switch (_typeCode)
            {
                case TypeCode.Int32:
                    return (int)_getter(obj) == 0;

                case TypeCode.Int64:
                    return (long)_getter(obj) == 0;

                case TypeCode.Single:
                    return (float)_getter(obj) == 0;

                case TypeCode.String:
                    return String.IsNullOrEmpty((string)_getter(obj));

                case TypeCode.Boolean:
                    return !(bool)_getter(obj);

                // Types without a case, such as double or short, are checked only for null; a
                // boxed value is never null, so their zeros are still written.
                default:
                    return _getter(obj) == null;
            }
        }

        return false;
    }

    protected override void WriteValue(T obj, IJsonWriter writer)
    {
        // A null property type also differs from a non-null serialize type and takes this branch;
        // e.g. an enum property with serialize type int is written as its integer through
        // Convert.ChangeType.
        if (_propertyType != _serializeType)
        {
            var propVal = _getter(obj);
            writer.WriteValue(Convert.ChangeType(propVal, _serializeType), _serializeType);
        }
        else
        {
            base.WriteValue(obj, writer);
        }
    }
}

public class FloatDataMemberSerializer<T> : DataMemberSerializer<T>
{
    public FloatDataMemberSerializer(Func<T, object> getter, Action<T, object> setter)
        : base(getter, setter, typeof(float))
    {
    }

    protected override void WriteValue(T obj, IJsonWriter writer)
    {
        writer.WriteNumber((float)this._getter(obj));
    }

    public override bool IgnoreSerialization(T obj)
    {
        // Only exactly zero is skipped; NaN compares unequal to zero and is written.
        return (float)this._getter(obj) == 0f;
    }
}

public class IntDataMemberSerializer<T> : DataMemberSerializer<T>
{
    public IntDataMemberSerializer(Func<T, object> getter, Action<T, object> setter)
        : base(getter, setter, typeof(int))
    {
    }

    protected override void WriteValue(T obj, IJsonWriter writer)
    {
        writer.WriteNumber((int)this._getter(obj));
    }

    public override bool IgnoreSerialization(T obj)
    {
        return (int)this._getter(obj) == 0;
    }
}

public class IntExtDataMemberAttribute : Attribute
{
    public readonly string name;

    public IntExtDataMemberAttribute(string pName)
        : base()
    {
        this.name = pName;
    }
}

public class IntExtDataMemberSerializer<T> : DataMemberSerializer<T>
{
    private Func<T, int> _intGetter;

    /// <summary>
    /// Mirrors BoolExtDataMemberSerializer: the typed int getter avoids boxing and the base object
    /// getter stays null.
    /// </summary>
    public IntExtDataMemberSerializer(Func<T, int> getter, Action<T, object> setter)
        : base(null, setter, typeof(int))
    {
        this._intGetter = getter;
    }

    public override bool IgnoreSerialization(T obj)
    {
        return _intGetter(obj) == 0;
    }

    protected override void WriteValue(T obj, IJsonWriter writer)
    {
        int value = _intGetter(obj);
        writer.WriteNumber(value);
    }
}
/// <summary>
/// EnumExtDataMemberSerializer
/// Save enum Data as integer
/// </summary>
/// <typeparam name="T"></typeparam>
public class EnumExtDataMemberSerializer<T> : IntExtDataMemberSerializer<T>
{
    public EnumExtDataMemberSerializer(Func<T, int> getter, Action<T, object> setter, Type deserializeType = null)
        : base(getter, setter)
    {
        // Writing still goes through the int getter; only the type used to find a deserializer
        // changes, defaulting to int when none is given.
        this._deserializeType = deserializeType != null ? deserializeType : typeof(int);
    }
}

public class LongDataMemberSerializer<T> : DataMemberSerializer<T>
{
    public LongDataMemberSerializer(Func<T, object> getter, Action<T, object> setter)
        : base(getter, setter, typeof(long))
    {
    }

    protected override void WriteValue(T obj, IJsonWriter writer)
    {
        writer.WriteNumber((long)this._getter(obj));
    }

    public override bool IgnoreSerialization(T obj)
    {
        return (long)this._getter(obj) == 0;
    }
}

public class ObjectDataMemberSerializer<T> : DataMemberSerializer<T>
    where T : class
{
    public ObjectDataMemberSerializer(Func<T, object> getter, Action<T, object> setter, Type type)
        : base(getter, setter, type)
    {
    }

    public override bool IgnoreSerialization(T obj)
    {
        // Only null is treated as empty; the class constraint applies to the owner T, not to the
        // member.
        return _getter(obj) == null;
    }
}

public class StringDataMemberSerializer<T> : DataMemberSerializer<T>
{
    public StringDataMemberSerializer(Func<T, object> getter, Action<T, object> setter)
        : base(getter, setter, typeof(string))
    {
    }

    protected override void WriteValue(T obj, IJsonWriter writer)
    {
        writer.WriteString((string)this._getter(obj));
    }

    public override bool IgnoreSerialization(T obj)
    {
        // Both null and the empty string are skipped.
        return String.IsNullOrEmpty((string)this._getter(obj));
    }
}
