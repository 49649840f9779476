/*
 * Groups offline event packs together with a BreakSid string and a single BreakEvent.
 */
using System;
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
[Serializable]
public class SessionsDTO {
    public List<GameServerOfflineEventsPack> Packs;
    public string BreakSid;
    public GameServerOfflineEvent BreakEvent;
}
