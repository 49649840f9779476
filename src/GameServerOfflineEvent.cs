/*
 * One game event recorded while a session runs, kept until it is sent to the game server with the
 * other events of its session: its type, the local time in milliseconds and optional parameters.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
[DataContract]
public class GameServerOfflineEvent
{
	[DataMember(Name = "type")]
	public string type;

	[DataMember(Name = "time")]
	public long time;

	[DataMember(Name = "params")]
	public Dictionary<string, object> parameters;

	public GameServerOfflineEvent()
	{
	}

	public GameServerOfflineEvent(GameServerOfflineEventType eventType, Dictionary<string, object> eventParams)
	{
		type = eventType.ToString();
		time = DateTimeUtils.GetCurrentTimeInMs();
		parameters = eventParams;
	}
}
