/*
 * Wraps a list of offline events with a timestamp from DateTimeUtils, serialized under the
 * data-contract names actions and time.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

// ReSharper disable once CheckNamespace
[DataContract]
public class OfflineEventsPackDTO {
    [DataMember(Name="actions")]
    public List<GameServerOfflineEvent> actions;
    
    [DataMember(Name="time")]
    public long time;
    
    public OfflineEventsPackDTO(List<GameServerOfflineEvent> list) {
        this.actions = list;
        // The time is taken once, at construction.
        this.time = DateTimeUtils.GetCurrentTimeInMs();
    }
}
