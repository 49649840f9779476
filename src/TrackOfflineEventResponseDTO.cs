/*
 * Carries the session string returned when an offline event is tracked.
 */
using System;

// ReSharper disable once CheckNamespace
[Serializable]
public class TrackOfflineEventResponseDTO {
    public string session;
}
