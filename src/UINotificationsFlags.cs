using System;

/// <summary>
/// "Something new" marks kept in ProgressData (saved as an int) and shown as notification dots.
/// </summary>
[Flags]
public enum UINotificationsFlags
{
    None = 0,
    NewQuest = 1 << 0,
    NewStoryPhoto = 1 << 1,
    NewHistoricalPhoto = 1 << 2,
    NewFriend = 1 << 3,
    NewShopItem = 1 << 4,
    NewWardrobeItem = 1 << 5
}
