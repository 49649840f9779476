/*
 * Rebuilds three save lists from the live journal held by the GameController singleton: unlocked
 * story photo ids, unlocked friend ids, and every historical photo with its unlocked fragment ids.
 * Each list is cleared and then refilled, so all three lists must already be non-null when
 * UpdateBlock runs, and the saved content mirrors the journal at that moment.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Save block with journal data.
/// </summary>
[Serializable]
public class JournalBlock
{
	public List<JournalStorySaveItem> stories;

	public List<JournalFriendSaveItem> Friends;

	public List<HistoricalPhotoSaveItem> Historical;

	/// <summary>
	/// Updates the state of save data with current journal state.
	/// </summary>
	public void UpdateBlock()
	{
		UpdateStories();
		UpdateFriends();
		UpdateHistorical();
	}

	private void UpdateStories()
	{
		stories.Clear();
		foreach(var story in MonoSingleton<GameController>.Instance.Journal.GetUnlockedStoryPhotos())
		{
			stories.Add(new JournalStorySaveItem{id = story.Id});
		}
	}

	private void UpdateFriends()
	{
		Friends.Clear();
		foreach(var f in MonoSingleton<GameController>.Instance.Journal.GetAllJournalFriends())
		{
			if(f.Unlocked)
			Friends.Add(new JournalFriendSaveItem{id = f.Id});
		}
	}

	private void UpdateHistorical()
	{
		Historical.Clear();
		foreach(var h in MonoSingleton<GameController>.Instance.Journal.GetAllHistoricalPhotos())
		{
			var item = new HistoricalPhotoSaveItem{Id = h.Id};
			item.Fragments = new List<HistoricalFragmentSaveItem>();
			foreach(var f in h.GetUnlockedFragments())
			{
				item.Fragments.Add(new HistoricalFragmentSaveItem{id = f.Id});
			}
			// Builds the Frags mask only after every fragment is added, while Frags is still zero.
			item.RecalculateFrags();
			Historical.Add(item);
		}
	}

	public bool CheckFUEQuestByCoinsFlags()
	{
		return true;
	}
}
