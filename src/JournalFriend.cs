/*
 * Holds one journal friend's id, unlock state and two sprite names, and derives the sprite to show
 * and the localized texts when they are read.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class JournalFriend
{
  public string Id { get; set; }
  public bool Unlocked { get; set; }
  public string UnlockedSprite { get; set; }
  public string LockedSprite { get; set; }
  public string CurrentSpriteName { get { return Unlocked ? UnlockedSprite : LockedSprite; } }
  /// <summary>
  /// The key is built from the id, so Id "Fox" looks up "JournalFriends.Fox.Name" with "Journal" as
  /// the second argument.
  /// </summary>
  public string LocalizedName { get { return Language.Get(string.Format("JournalFriends.{0}.Name",Id), "Journal"); } }
  public string UnavailableName { get { return Language.Get("JournalFriends.Unavailable.Name", "Journal"); } }
  public string LocalizedDescription { get { return Language.Get(string.Format("JournalFriends.{0}.Desc", Id), "Journal"); } }
}
