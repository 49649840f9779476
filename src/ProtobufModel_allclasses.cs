using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

using Assets.Scripts.Core;
using GameDevWare.Serialization;

/// <summary>
/// 
/// Resharper check ignore list:
/// CheckNamespace
/// 
/// </summary>
public abstract class BaseSaveItemSerializer<T> : TypeSerializer where T : new()
{
	public override Type SerializedType { get { return typeof(T); } }

	KeyValuePair<string, DataMemberSerializer<T>>[] _dataMembersArray = null;
	Dictionary<String, DataMemberSerializer<T>> _dataMembersInfo = new Dictionary<String, DataMemberSerializer<T>>();
	private DataMemberSerializer<T> _dummyDataMemberInfo = new DataMemberSerializer<T>(x => null, (x, y) => { }, typeof(object));

	public BaseSaveItemSerializer()
	{
	}

	protected void AddDataMember(string s, DataMemberSerializer<T> dm)
	{
		this._dataMembersInfo.Add(s, dm);
	}

	protected IntDataMemberSerializer<T> CreateIntDMS(string propertyName)
	{
		Type type = typeof(T);
		var member = type.GetProperty(propertyName, this.GetPropertySearchOptions());

		return new IntDataMemberSerializer<T>(
			x => member.GetValue(x, null),
			(x, y) => member.SetValue(x, y, null)
		);
	}

	protected BoolDataMemberSerializer<T> CreateBoolDMS(string propertyName)
	{
		Type type = typeof(T);
		var member = type.GetProperty(propertyName, this.GetPropertySearchOptions());

		return new BoolDataMemberSerializer<T>(
			x => member.GetValue(x, null),
			(x, y) => member.SetValue(x, y, null)
		);
	}

	protected StringDataMemberSerializer<T> CreateStringDMS(string propertyName)
	{
		Type type = typeof(T);
		var member = type.GetProperty(propertyName, this.GetPropertySearchOptions());

		return new StringDataMemberSerializer<T>(
			x => member.GetValue(x, null),
			(x, y) => member.SetValue(x, y, null)
		);
	}

	protected FloatDataMemberSerializer<T> CreateFloatDMS(string propertyName)
	{
		Type type = typeof(T);
		var member = type.GetProperty(propertyName, this.GetPropertySearchOptions());

		return new FloatDataMemberSerializer<T>(
			x => member.GetValue(x, null),
			(x, y) => member.SetValue(x, y, null)
		);
	}

	protected LongDataMemberSerializer<T> CreateLongDMS(string propertyName)
	{
		Type type = typeof(T);
		var member = type.GetProperty(propertyName, this.GetPropertySearchOptions());

		return new LongDataMemberSerializer<T>(
			x => member.GetValue(x, null),
			(x, y) => member.SetValue(x, y, null)
		);
	}

	protected DataMemberSerializer<T> CreateGeneralDMS(string propertyName, Type type)
	{
		Type templatetype = typeof(T);
		var member = templatetype.GetProperty(propertyName, this.GetPropertySearchOptions());

		return new DataMemberSerializer<T>(
			x => member.GetValue(x, null),
			(x, y) => member.SetValue(x, y, null), type);
	}

	public override object Deserialize(IJsonReader reader)
	{

		var obj = new T();

		if (reader.Token == JsonToken.Null)
		{
			return obj;
		}

		reader.ReadObjectBegin();

		while (reader.NextToken() && reader.Token != JsonToken.EndOfObject)
		{
			if (reader.Token != JsonToken.Member)
				throw JsonSerializationException.UnexpectedToken(reader, JsonToken.Member);


			var propertyName = reader.Value.AsString;
			reader.NextToken();

			if (this._dataMembersInfo.ContainsKey(propertyName))
			{
				this._dataMembersInfo[propertyName].Deserialize(obj, reader);
			}
			else
			{
				this._dummyDataMemberInfo.Deserialize(obj, reader);
			}
		}

		reader.ReadObjectEnd();

		return obj;
	}

	public override void Serialize(IJsonWriter writer, object value)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (value == null)
			throw new ArgumentNullException("value");

		if (this._dataMembersArray == null)
		{
			this._dataMembersArray = this._dataMembersInfo.ToArray();
		}

		int lengthToSerialize = 0;

		for (int i = 0; i < this._dataMembersArray.Length; i++)
		{
			if (!this._dataMembersArray[i].Value.IgnoreSerialization((T)value))
			{
				++lengthToSerialize;
			}
		}

		writer.WriteObjectBegin(lengthToSerialize);

		for (int i = 0; i < this._dataMembersArray.Length; i++)
		{
			var kv = this._dataMembersArray[i];
			kv.Value.Serialize((T)value, kv.Key, writer);
		}

		writer.WriteObjectEnd();
	}

	protected BindingFlags GetPropertySearchOptions()
	{
		return BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
	}
}// class BaseSaveItemSerializer<T>








/// <summary> 
///  used for serialization of Mb, cannot be removed, otherwise Android will crash
/// </summary>
public class CharacterSaveItemSerializer : ExtendedSaveItemSerializer<CharacterSaveItem> { }// class CharacterSaveItemSerializer











/// <summary> 
///  used for serialization of Mb, cannot be removed, otherwise Android will crash
/// </summary>
public class CharacterSkinSaveItemSerialzer : ExtendedSaveItemSerializer<CharacterSkinSaveItem> { }// class CharacterSkinSaveItemSerialzer








[GameDevWare.Serialization.TypeSerializerAttribute(typeof(SessionsHistorySerializer))]
public class SessionsHistory
{
	[ExtendedDataMember("webLastSid", null, DataMemberSerializationOptions.EmitIfNull)]
	public string WebGLLastSessionId { get; set; }
	[ExtendedDataMember("webLastSave", null, DataMemberSerializationOptions.EmitIfNull)]
	public int WebGLLastSaveTime { get; set; }

	public SessionsHistory()
	{
	}

	public void Update()
	{
	}
}// class SessionsHistory







/// <summary> 
///  used for serialization of Mb, cannot be removed, otherwise Android will crash
/// </summary>
public class SessionsHistorySerializer : ExtendedSaveItemSerializer<SessionsHistory>
{
	public override object Deserialize(IJsonReader reader)
	{
		if (reader.Token == JsonToken.StringLiteral || reader.Token == JsonToken.Null)
		{
			return new SessionsHistory();
		}

		return base.Deserialize(reader);
	}
}// class SessionsHistorySerializer





/// <summary> 
///  used for serialization of Mb, cannot be removed, otherwise Android will crash
/// </summary>
public class PetAnimalSaveItemSerializer : ExtendedSaveItemSerializer<PetAnimalSaveItem> { }






/// <summary> 
///  used for serialization of Mb, cannot be removed, otherwise Android will crash
/// </summary>
public class MyGardenSaveItemSerializer : ExtendedSaveItemSerializer<MyGardenSaveItem> { }






/// <summary> 
///  used for serialization of Mb, cannot be removed, otherwise Android will crash
/// </summary>
public class MyShopSaveItemSerializer : ExtendedSaveItemSerializer<MyShopSaveItem> { }











/// <summary> 
///  used for serialization of Mb, cannot be removed, otherwise Android will crash
/// </summary>
public class MagicBoxBlockSerializer : ExtendedSaveItemSerializer<MagicBoxBlock> { }








/// <summary> 
///  used for serialization of Mb, cannot be removed, otherwise Android will crash
/// </summary>
public class ProgressBlockSerializer : ExtendedSaveItemSerializer<ProgressData>
{
	public override object Deserialize(IJsonReader reader)
	{
		var progressData = base.Deserialize(reader) as ProgressData;
		if (progressData != null)
			progressData.LastUpdateTime = progressData.SaveTime;

		return progressData;
	}
}// class ProgressBlockSerializer



public class ExtendedSaveItemSerializer<T> : BaseSaveItemSerializer<T> where T : new()
{
	public ExtendedSaveItemSerializer()
	{
		var templateType = typeof(T);

		var properties = templateType.GetProperties(this.GetPropertySearchOptions());
		var fields = templateType.GetFields(this.GetPropertySearchOptions());

		foreach (PropertyInfo prop in properties)
		{
			var attributes = prop.GetCustomAttributes(typeof(ExtendedDataMemberAttribute), true);
			if (attributes.Length != 1) continue;

			var property = prop;
			var attribute = attributes[0] as ExtendedDataMemberAttribute;

			var name = attribute.name;
			var type = attribute.type ?? property.PropertyType;
			var overrideDeserializeType = attribute.overrideDeserializeType ?? type;
			var options = attribute.options;

			this.AddDataMember(name, new ExtendedDataMemberSerializer<T>(
				x => property.GetValue(x, null),
				(x, y) => property.SetValue(x, y, null),
				property.PropertyType, type, overrideDeserializeType, options)
			);
		}

		foreach (FieldInfo prop in fields)
		{
			var attributes = prop.GetCustomAttributes(typeof(ExtendedDataMemberAttribute), true);
			if (attributes.Length != 1) continue;

			var property = prop;
			var attribute = attributes[0] as ExtendedDataMemberAttribute;

			var name = attribute.name;
			var type = attribute.type ?? property.FieldType;
			var overrideDeserializeType = attribute.overrideDeserializeType ?? type;
			var options = attribute.options;

			this.AddDataMember(name, new ExtendedDataMemberSerializer<T>(
				x => property.GetValue(x),
				(x, y) => property.SetValue(x, y),
				property.FieldType, type, overrideDeserializeType, options)
			);
		}
	}
}// class ExtendedSaveItemSerializer<T>



/// <summary> 
///  used for serialization of Mb, cannot be removed, otherwise Android will crash
/// </summary>
public class QuestSaveItemSerializer : ExtendedSaveItemSerializer<QuestSaveItem>
{
	public QuestSaveItemSerializer()
	{
		AddDataMember("status",
			new EnumExtDataMemberSerializer<QuestSaveItem>(
				x => (int)x.Status,
				(x, y) => x.Status = (Assets.Scripts.Quests.Quest.State)y,
				typeof(Assets.Scripts.Quests.Quest.State)));
        AddDataMember("endtime",
            new IntExtDataMemberSerializer<QuestSaveItem>(
                x => x.EndTime,
                (x, y) => x.EndTime = (int)y));
        AddDataMember("durationtotal",
            new IntExtDataMemberSerializer<QuestSaveItem>(
                x => x.DurationTotal,
                (x, y) => x.DurationTotal = (int)y));
    }
}// class QuestSaveItemSerializer



public class QuestSavePackItemSerializer : ExtendedSaveItemSerializer<QuestPackSaveItem>
{
    public QuestSavePackItemSerializer()
    {
        AddDataMember("current",
            new BoolExtDataMemberSerializer<QuestPackSaveItem>(
                x => x.Current,
                (x, y) => x.Current = (bool)y));
        AddDataMember("currentday",
            new IntExtDataMemberSerializer<QuestPackSaveItem>(
                x => x.CurrentDay,
                (x, y) => x.CurrentDay = (int)y));
    }
}// class QuestSavePackItemSerializer




/// <summary> 
///  used for serialization of Mb, cannot be removed, otherwise Android will crash
/// </summary>
public class InvitationHistorySerializer : ExtendedSaveItemSerializer<InvitationHistory>
{
	public override object Deserialize(IJsonReader reader)
	{
		if (reader.Token == JsonToken.StringLiteral || reader.Token == JsonToken.Null)
		{
			return new InvitationHistory();
		}

		var history = base.Deserialize(reader) as InvitationHistory;
		return history;
	}
}// class InvitationHistorySerializer







/// <summary> 
///  used for serialization of Mb, cannot be removed, otherwise Android will crash
/// </summary>
public class DailyChallengeHistoryItemSerializer : ExtendedSaveItemSerializer<DailyChallengeHistoryItem> { }







/// <summary> 
///  used for serialization of Mb, cannot be removed, otherwise Android will crash
/// </summary>
public class DCHistorySerializer : ExtendedSaveItemSerializer<DailyChallengeHistory>
{
	public override object Deserialize(IJsonReader reader)
	{
		var result = base.Deserialize(reader) as DailyChallengeHistory;
		if (result != null)
			result.OnDeserialize();

		return result;
	}

	public override void Serialize(IJsonWriter writer, object value)
	{
		var historyData = value as DailyChallengeHistory;
		if (historyData != null)
			historyData.OnSerialize();

		base.Serialize(writer, value);
	}
}// class DCHistorySerializer






/// <summary> 
///  used for serialization of Mb, cannot be removed, otherwise Android will crash
/// </summary>
public class IAPHistoryItemSerializer : ExtendedSaveItemSerializer<IAPHistoryItem> { }





/// <summary> 
///  used for serialization of Mb, cannot be removed, otherwise Android will crash
/// </summary>
public class IAPHistorySerializer : ExtendedSaveItemSerializer<IAPHistory>
{
	public override object Deserialize(IJsonReader reader)
	{
		var result = base.Deserialize(reader) as IAPHistory;
		if (result != null)
			result.OnDeserialize();

		return result;
	}

	public override void Serialize(IJsonWriter writer, object value)
	{
		var historyData = value as IAPHistory;
		if (historyData != null)
			historyData.OnSerialize();

		base.Serialize(writer, value);
	}
}// class IAPHistorySerializer







/// <summary> 
///  used for serialization of Mb, cannot be removed, otherwise Android will crash
/// </summary>
public class IAPHistoryViewedOfferSerializer : ExtendedSaveItemSerializer<IAPHistoryViewedOffer>
{
	public override object Deserialize(IJsonReader reader)
	{
		if (reader.Token == JsonToken.StringLiteral || reader.Token == JsonToken.Null)
		{
			return null;
		}

		return base.Deserialize(reader);
	}
}// class IAPHistoryViewedOfferSerializer







/// <summary> 
///  used for serialization of Mb, cannot be removed, otherwise Android will crash
/// </summary>
public class LocationSaveItemSerializer : ExtendedSaveItemSerializer<LocationSaveItem>
{
	public LocationSaveItemSerializer()
	{
		this.AddDataMember("state", new EnumExtDataMemberSerializer<LocationSaveItem>(
			x => (int)x.State,
			(x, y) => x.State = (Building.State)y,
			typeof(Building.State)
		));
	}

	public override object Deserialize(IJsonReader reader)
	{
		var result = base.Deserialize(reader) as LocationSaveItem;
		if (result != null && result.Skins != null)
		{
			result.Skins.RemoveAll(x => x == null);
		}
		return result;
	}

}// class LocationSaveItemSerializer






/// <summary> 
///  used for serialization of Mb, cannot be removed, otherwise Android will crash
/// </summary>
public class LocationSkinSaveItemSerializer : ExtendedSaveItemSerializer<LocationSkinSaveItem>
{
	public override object Deserialize(IJsonReader reader)
	{
		if (reader.Token == JsonToken.StringLiteral || reader.Token == JsonToken.Null)
		{
			return null;
		}

		return base.Deserialize(reader);
	}
}// class LocationSkinSaveItemSerializer







/// <summary> 
///  used for serialization of Mb, cannot be removed, otherwise Android will crash
/// </summary>
public class HistoricalPhotoSaveItemSerializer : ExtendedSaveItemSerializer<HistoricalPhotoSaveItem>
{
    public override object Deserialize(IJsonReader reader)
    {
        var result = base.Deserialize(reader) as HistoricalPhotoSaveItem;
        if (result != null)
        {
            result.RecalculateFrags();
        }
        return result;
    }
} // class HistoricalPhotoSaveItemSerializer
