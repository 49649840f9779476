/*
 * Holds the journal's story photos, friends and old photos, each with an unlocked flag. ReadXml
 * must run first to build these collections from the journal settings asset, and ApplyProgress
 * then unlocks the entries named in the saved journal block. During play, each unlock method sets
 * a flag, saves all storage and flags the matching UI notifier. GetRandomPhotoFragment and
 * GetCurrentHistoricalPhotoId walk the old photos in file order, so photos are restored one at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Assets.Scripts.Core;

public class JournalController
{
    const string XML_NAME = "journal";
    /// <summary>
    /// Kept in file order, and that order decides which photo is restored next.
    /// </summary>
    private List<HistoricalPhoto> _historicalPhotos = new List<HistoricalPhoto>();
    /// <summary>
    /// Keyed by id; when the file repeats an id, the first entry is kept.
    /// </summary>
    private Dictionary<string, JournalFriend> _friends = new Dictionary<string, JournalFriend>();
    private Dictionary<string, StoryPhoto> _storyPhotos = new Dictionary<string, StoryPhoto>();

    /// <summary>
    /// These getters return live views, not copies, so callers see later unlocks and any re-read of
    /// the layout.
    /// </summary>
    public IEnumerable<HistoricalPhoto> GetAllHistoricalPhotos()
    {
        return _historicalPhotos;
    }

    public IEnumerable<JournalFriend> GetAllJournalFriends()
    {
        return _friends.Values;
    }

    public IEnumerable<StoryPhoto> GetAllStoryPhotos()
    {
        return _storyPhotos.Values;
    }

    public IEnumerable<StoryPhoto> GetUnlockedStoryPhotos()
    {
        return _storyPhotos.Values.Where(x => x.Unlocked);
    }

    /// <summary>
    /// Each fragment goes through UnlockPhotoFragment, so storage is saved once per fragment.
    /// </summary>
    public void UnlockPhotoFragments(IEnumerable<PhotoFragment> photoFragments)
    {
        foreach (var photoFragment in photoFragments)
        {
            UnlockPhotoFragment(photoFragment);
        }
    }

    /// <summary>
    /// Returns the first photo that still has a locked fragment, or the last photo once all are
    /// restored; with photo A complete and B partly restored, B's id is returned.
    /// </summary>
    public string GetCurrentHistoricalPhotoId()
    {
        var photo = _historicalPhotos.FirstOrDefault(x => !x.IsAllFragmentsUnlocked());
        if (photo == null)
        {
            photo = _historicalPhotos.Last();
        }
        return photo.Id;
    }

    /// <summary>
    /// Draws only from the first unfinished photo, so later photos stay untouched until it is
    /// complete; returns null when every fragment is unlocked.
    /// </summary>
    public PhotoFragment GetRandomPhotoFragment()
    {
        foreach (var photo in _historicalPhotos)
        {
            if (!photo.IsAllFragmentsUnlocked())
            {
                return photo.GetRandomPhotoFragment();
            }
        }
        return null;
    }

    public void UnlockPhotoFragment(PhotoFragment photoFragment)
    {
        // Sets the flag on the passed instance itself, so only a fragment held by one of the
        // loaded photos counts toward progress.
        photoFragment.Unlocked = true;

        // This is checked again on every call, so each call made while all photos are restored
        // reaches the achievement report and the notifier again.
        bool allPhotoFragmentsAreUnlocked = _historicalPhotos.All(x => x.IsAllFragmentsUnlocked());

        if (allPhotoFragmentsAreUnlocked)
        {
            MonoSingleton<Achievements>.Instance.TryReportAchievement(SocialServices.AchievementIds.RestoreAllOldPhoto);
            MonoSingleton<GameController>.Instance.UINotifications.SetViewedNotifier("HistoricalPhotos", false);
        }

        MonoSingleton<StorageController>.Instance.SaveAll(false);
    }

    public void UnlockJournalFriend(string id)
    {
        JournalFriend friend;
        // An unknown id unlocks nothing, yet storage is still saved and the notifier still
        // flagged.
        if (_friends.TryGetValue(id, out friend))
        {
            friend.Unlocked = true;
        }
        MonoSingleton<StorageController>.Instance.SaveAll(false);

        MonoSingleton<GameController>.Instance.UINotifications.SetViewedNotifier("Friends", false);
    }

    public void UnlockStoryPhoto(string id)
    {
        StoryPhoto photo;
        // As with friends, an unknown id still saves and flags the StoryPhotos notifier.
        if (_storyPhotos.TryGetValue(id, out photo))
        {
            photo.Unlocked = true;
        }
        MonoSingleton<StorageController>.Instance.SaveAll(false);

        MonoSingleton<GameController>.Instance.UINotifications.SetViewedNotifier("StoryPhotos", false);
    }


    public bool ReadXml()
    {
        // The settings asset is looked up by name; when none comes back, nothing is cleared and
        // false is returned.
        var xmlText = MonoSingleton<AssetBundlesLoader>.Instance.GetSettingsXMLAsset(null, XML_NAME);
        if (!xmlText)
        {
            UnityEngine.Debug.Log("Problem loading journal XML");
            return false;
        }

        var memStream = new MemoryStream(xmlText.bytes);
        var reader = XmlReader.Create(memStream);

        try
        {
            reader.MoveToContent();
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        // Each section is read through its own subtree reader, so ReadToFollowing
                        // stops at that section's end; without this, the story loop would also
                        // take the friends' photo elements, which share the name.
                        case "story":
                            var story = reader.ReadSubtree();
                            story.MoveToContent();
                            // Clearing per section makes a re-read replace the earlier entries
                            // rather than add to them.
                            _storyPhotos.Clear();
                            while (story.ReadToFollowing("photo"))
                            {
                                var photo = new StoryPhoto();
                                photo.Id = story.GetAttribute("id");
                                // Convert.ToBoolean and Convert.ToInt32 turn a missing attribute
                                // into false or 0, but text that does not parse throws and ends
                                // the read.
                                photo.Unlocked = Convert.ToBoolean(story.GetAttribute("unlocked"));
                                photo.TextKey = story.GetAttribute("textkey");

                                if (!_storyPhotos.ContainsKey(photo.Id))
                                {
                                    _storyPhotos.Add(photo.Id, photo);
                                }
                            }
                            break;
                        case "friends":
                            var friends = reader.ReadSubtree();
                            friends.MoveToContent();
                            _friends.Clear();
                            while (friends.ReadToFollowing("photo"))
                            {
                                var photo = new JournalFriend();
                                photo.Id = friends.GetAttribute("id");
                                photo.Unlocked = Convert.ToBoolean(friends.GetAttribute("unlocked"));
                                photo.LockedSprite = friends.GetAttribute("lockedsprite");
                                photo.UnlockedSprite = friends.GetAttribute("unlockedsprite");
                                if (!_friends.ContainsKey(photo.Id))
                                {
                                    _friends.Add(photo.Id, photo);
                                }
                            }
                            break;
                        case "historicalphotos":
                            var photosSubNode = reader.ReadSubtree();
                            photosSubNode.MoveToContent();
                            _historicalPhotos.Clear();
                            while (photosSubNode.ReadToFollowing("photo"))
                            {
                                var photo = new HistoricalPhoto();
                                photo.Id = photosSubNode.GetAttribute("id");

                                // Scoped to this photo so its fragment search cannot reach the
                                // next photo's fragments.
                                var fragmentsSubNode = photosSubNode.ReadSubtree();
                                while (fragmentsSubNode.ReadToFollowing("fragment"))
                                {
                                    var fragment = new PhotoFragment();
                                    fragment.Id = Convert.ToInt32(fragmentsSubNode.GetAttribute("id"));
                                    fragment.SpriteName = fragmentsSubNode.GetAttribute("spritename");

                                    var size = new FragmentSize();
                                    size.Width = Convert.ToInt32(fragmentsSubNode.GetAttribute("width"));
                                    size.Height = Convert.ToInt32(fragmentsSubNode.GetAttribute("height"));
                                    fragment.Size = size;

                                    fragment.PointX = Convert.ToInt32(fragmentsSubNode.GetAttribute("pointx"));
                                    fragment.PointY = Convert.ToInt32(fragmentsSubNode.GetAttribute("pointy"));
                                    fragment.Rotated = Convert.ToBoolean(fragmentsSubNode.GetAttribute("rotated"));
                                    fragment.Unlocked = Convert.ToBoolean(fragmentsSubNode.GetAttribute("unlocked"));

                                    fragment.HistoricalPhotoId = photo.Id;

                                    photo.fragments.Add(fragment);
                                }
                                // Unlike the dictionaries, this list keeps every photo even when
                                // ids repeat.
                                _historicalPhotos.Add(photo);
                            }
                            break;
                    }
                }
            }
        }
        catch (Exception exc)
        {
            // Sections read before the failure stay loaded, and the section being read may hold
            // only part of its entries.
            UnityEngine.Debug.LogError(exc.Message);
            return false;
        }
        finally
        {
            reader.Close();
            memStream.Close();
        }

        return true;
    }

    public void ApplyProgress()
    {
        var journalBlock = MonoSingleton<StorageController>.Instance.SavesData.JournalBlock;

        // Progress only ever sets flags to true, so an entry unlocked in the layout stays
        // unlocked; ids missing from the loaded layout are skipped, which is why this must follow
        // ReadXml.
        foreach (var id in journalBlock.stories.Select(x => x.id))
        {
            if (_storyPhotos.ContainsKey(id))
            {
                _storyPhotos[id].Unlocked = true;
            }
        }

        foreach (var id in journalBlock.Friends.Select(x => x.id))
        {
            if (_friends.ContainsKey(id))
            {
                _friends[id].Unlocked = true;
            }
        }

        foreach (var hpsi in journalBlock.Historical)
        {
            // Saved fragment ids are matched only within the photo that has the same id.
            var photo = _historicalPhotos.FirstOrDefault(x => x.Id.Equals(hpsi.Id));
            if (photo != null)
            {
                photo.ApplyProgress(hpsi.Fragments.Select(x => x.id));
            }
        }
    }
}
