/*
 * Holds the root save record and keeps it in step with the running game. Fix is the repair step:
 * it replaces every null block or list with an empty one, and Progress gets start values. Update
 * is the refresh step: it stamps the save time and version, then rebuilds the character, location
 * and quest blocks from GameController and QuestSystem. The mail, FUE, booster, character and
 * input helpers and Update dereference their blocks with no null checks, so Fix must run on a
 * record before they do. RouletteBlock counts free and used spins per id, and AdsHistorySerializer
 * wraps base serialization with AdsHistory hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using CharacterSystem;
using GameDevWare.Serialization;
using UnityEngine;

/// <summary>
/// Save form of one chapter or one event pack. UpdateQuestsBlock fills Quests for chapters and
/// EventPackQuests for event packs, and leaves the other list null. Current and CurrentDay are set
/// only on the chapter that is current.
/// </summary>
[TypeSerializer(typeof(QuestSavePackItemSerializer))]
public class QuestPackSaveItem
{
    [ExtendedDataMember("name")]
    public string Name { get; set; }

    [BoolExtDataMember("current")]
    public bool Current { get; set; }

    [IntExtDataMember("currentday")]
    public int CurrentDay { get; set; }

    [ExtendedDataMember("Quests")]
    public List<QuestSaveItem> Quests { get; set; }

    [ExtendedDataMember("EventPackQuests")]
    public List<QuestSaveItem> EventPackQuests { get; set; }
}

/// <summary>
/// Snapshot of one quest that is not locked, built by CreateQuestSaveItem; TimedBuilding stays null
/// when the quest's value is null or empty.
/// </summary>
[TypeSerializer(typeof(QuestSaveItemSerializer))]
public class QuestSaveItem
{
    [ExtendedDataMember("id")]
    public string Id { get; set; }

    [IntExtDataMember("status")]
    public Quest.State Status { get; set; }

    [ExtendedDataMember("timedbuilding")]
    public string TimedBuilding { get; set; }

    [IntExtDataMember("endtime")]
    public int EndTime { get; set; }

    [IntExtDataMember("durationtotal")]
    public int DurationTotal { get; set; }
}

[TypeSerializer(typeof(ExtendedSaveItemSerializer<RouletteHistoryItem>))]
public class RouletteHistoryItem
{
    public RouletteHistoryItem()
    {
    }

    public RouletteHistoryItem(string id)
    {
        Id = id;
    }

    /// <summary>
    /// The private setter means code outside this class can set Id only through the id constructor.
    /// </summary>
    [ExtendedDataMember("i")]
    public string Id { get; private set; }

    [ExtendedDataMember("f")]
    public int FreeSpins { get; set; }

    [ExtendedDataMember("u")]
    public int SpinsUsed { get; set; }
}

[TypeSerializer(typeof(ExtendedSaveItemSerializer<RouletteBlock>))]
public class RouletteBlock
{
    /// <summary>
    /// AddFreeSpin creates an entry only when none matches, so each id has at most one entry;
    /// entries are never removed except by ClearAll.
    /// </summary>
    [ExtendedDataMember("l")]
    private List<RouletteHistoryItem> _list = new List<RouletteHistoryItem>();

    public void ClearAll()
    {
        _list.Clear();
    }

    /// <summary>
    /// An id with no entry counts as having no free spin.
    /// </summary>
    public bool IsFreeSpin(string id)
    {
        var item = _list.FirstOrDefault(x => id == x.Id);
        return item != null && item.FreeSpins > 0;
    }

    /// <summary>
    /// Creates the entry on first use. For example, two calls for "a" leave FreeSpins at 2 and
    /// SpinsUsed at 0.
    /// </summary>
    public void AddFreeSpin(string id)
    {
        var item = _list.FirstOrDefault(x => id == x.Id);
        if(item == null)
        {
            item = new RouletteHistoryItem(id);
            _list.Add(item);
        }

        item.FreeSpins++;
    }

    /// <summary>
    /// Changes nothing and returns false when the id has no entry or no free spins. Continuing the
    /// example, one call leaves FreeSpins 1 and SpinsUsed 1. The entry stays when FreeSpins reaches
    /// 0, so the used count is kept.
    /// </summary>
    public bool UseSpin(string id)
    {
        var item = _list.FirstOrDefault(x => id == x.Id);
        if(item != null && item.FreeSpins > 0)
        {
            item.FreeSpins--;
            item.SpinsUsed++;
            return true;
        }

        return false;
    }

    public int SpinsUsed(string id)
    {
        var item = _list.FirstOrDefault(x => id == x.Id);
        return (item == null) ? 0 : item.SpinsUsed;
    }
} // RouletteBlock

[Serializable]
public class SavesData
{
    /// <summary>
    /// Version and VersionX are overwritten by UpdateVersions on every Update, so loaded values
    /// show the format that wrote the file only until the next Update.
    /// </summary>
    public int Version;
    public int VersionX;
    public ProgressData Progress;
    public List<MailSaveItem> Mails;
    public List<ScheduledFUESaveItem> ScheduledFUEs;
    public List<string> Fixes;
    public List<BoostsV3SaveItem> BoostsV3;
    public List<CharacterSaveItem> CharactersData;
    public List<LocationSaveItem> LocationBlock;
    public List<QuestPackSaveItem> QuestsBlock;
    public JournalBlock JournalBlock;
    public MagicBoxBlock MagicBoxBlock;
    public DailyChallengeHistory DailyChallengesBlock;
    public List<InputSaveItem> InputBlock;
    public IAPHistory IAPHistoryBlock;
    public AdsHistory AdsHistoryBlock;
    public SessionsHistory SHBlock;
    public InvitationHistory InviteBlock;
    public ABSavesData ABT;
    public GameResourcesBlock GR;
    public RouletteBlock Roulette;
    public TournamentBlock TB;
    public UserFeedbackBlock UF;

    /// <summary>
    /// NonSerialized keeps this value out of the serialized record, so it holds only for the
    /// running session.
    /// </summary>
    [NonSerialized]
    public long LastSaveDate;

    public SavesData()
    {
    }

    /// <summary>
    /// CreateTime falls back to the first-launch time from IAPHistoryBlock only while it is still
    /// 0. SignInCount is raised to at least 1. The version stamp and session history are updated
    /// before the per-block snapshots, and the character, location and quest blocks are read from
    /// live game state.
    /// </summary>
    public void Update()
    {
        Progress.SaveTime = DateTimeUtils.GetCurrentTime();
        if(Progress.CreateTime == 0)
        {
            Progress.CreateTime = IAPHistoryBlock.FirstLaunchUnixTime;
        }

        if(Progress.SignInCount == 0)
        {
            Progress.SignInCount = 1;
        }

        UpdateVersions();

        SHBlock.Update();

        Progress.UpdateBlock();
        UpdateCharactersData();
        UpdateLocationBlock();
        UpdateQuestsBlock();
        JournalBlock.UpdateBlock();
        MagicBoxBlock.UpdateBlock();
    }

    public void AddMail(string id)
    {
        // No duplicate check, so the same id can be added twice; RemoveMail then removes every
        // copy.
        Mails.Add(new MailSaveItem {Name = id});
    }

    public bool ContainsMail(string id)
    {
        // id must be non-null, because Equals is called on it rather than on the stored name.
        return Mails.Exists(x => id.Equals(x.Name));
    }

    public void RemoveMail(string id)
    {
        Mails.RemoveAll(x => id.Equals(x.Name));
    }

    public IEnumerable<string> GetMailIds()
    {
        // The Select is deferred, so it reads Mails when enumerated, and changing Mails during
        // that enumeration throws.
        return Mails.Select(x => x.Name);
    }

    public void AddScheduledFUE(string fueName)
    {
        ScheduledFUEs.Add(new ScheduledFUESaveItem {name = fueName});
    }

    public bool ContainsScheduledFUE(string fueName)
    {
        return ScheduledFUEs.Exists(x => fueName.Equals(x.name));
    }

    public void RemoveScheduledFUE(string fueName)
    {
        ScheduledFUEs.RemoveAll(x => fueName.Equals(x.name));
    }

    public bool ContainsBooster(BoosterType type)
    {
        return BoostsV3.Exists(x => type == x.GetBoosterType());
    }

    /// <summary>
    /// Adds to an existing entry or creates one. A new entry is created even when amount is 0. For
    /// example, AddBooster(t, 3) and then AddBooster(t, 2) leave one entry with Count 5.
    /// </summary>
    public void AddBooster(BoosterType type, int amount)
    {
        BoostsV3SaveItem item = BoostsV3.FirstOrDefault(x => type == x.GetBoosterType());
        
        if(item == null)
        {
            item = new BoostsV3SaveItem {Type = (int)type};
            BoostsV3.Add(item);
        }

        item.Count += amount;
    }

    public int GetBoosterCount(BoosterType type)
    {
        BoostsV3SaveItem item = BoostsV3.FirstOrDefault(x => type == x.GetBoosterType());
        
        return (item == null) ? 0 : item.Count;
    }

    /// <summary>
    /// At Count 1, one use drops it to 0 and removes the entry, so ContainsBooster then returns
    /// false. It returns false without changes when there is no entry or the count is not positive.
    /// </summary>
    public bool UseBooster(BoosterType type)
    {
        bool used = false;
        BoostsV3SaveItem item = BoostsV3.FirstOrDefault(x => type == x.GetBoosterType());
        if(item != null && item.Count > 0)
        {
            --item.Count;
            if(item.Count == 0)
            {
                BoostsV3.Remove(item);
            }

            used = true;
        }

        return used;
    }

    public bool IsAnyBoosterExists()
    {
        // Entries whose count is 0 or below, possible through AddBooster with a zero or negative
        // amount, are not counted.
        return BoostsV3.Any(x => x.Count > 0);
    }

    /// <summary>
    /// Only refreshes entries that already exist in CharactersData; characters with no entry are
    /// not added here, since AddCharactersData does that. Entries whose character is flagged to
    /// delete after its move are dropped.
    /// </summary>
    public void UpdateCharactersData()
    {
        Dictionary<string, BaseCharacter> charactersLst = GameController.Instance.Characters.GetAllCharacters();
        foreach(KeyValuePair<string, BaseCharacter> mChar in charactersLst)
        {
            //find character on the scene
            if(mChar.Value == null)
            {
                if(ResourceManager.GetGeneralSettings().DebugMode)
                {
                    Debug.LogFormat("Character {0} has in charactersList, but not been in the scene", mChar);
                }

                continue;
            }

            // Entries are matched by the dictionary key, not by the character's own name field.
            var item = CharactersData.FirstOrDefault(x => mChar.Key.Equals(x.Name));
            if(item != null)
            {
                if(mChar.Value.MovementController != null && mChar.Value.MovementController.IsDeleteAfterMove)
                {
                    CharactersData.Remove(item);
                    continue;
                }

                item.SetPosition(mChar.Value.GetPosition());
                item.SetRotation(mChar.Value.GetRotation());
                item.IdleEnabled = mChar.Value.CharacterAI != null && mChar.Value.CharacterAI.IsEnabled;
                item.PrefabName = mChar.Value.gameObject.name;
                item.CurrentSkin = mChar.Value.GetCurrentCharacterSkin();
                // When AnimController tests false, an empty string is stored instead of calling
                // into it.
                item.AnimBoolParameter = !mChar.Value.AnimController ? string.Empty : mChar.Value.AnimController.GetCurrentBoolParameter();
            }
        }
    }

    /// <summary>
    /// Upsert keyed by the character's name. An existing entry has all its fields overwritten from
    /// the cached character.
    /// </summary>
    public void AddCharactersData(ICachedCharacter chr)
    {
        CharacterSaveItem item = CharactersData.FirstOrDefault(x => chr.GetCharacterName().Equals(x.Name));
        if(item == null)
        {
            item = new CharacterSaveItem {Name = chr.GetCharacterName()};
            CharactersData.Add(item);
        }

        item.PrefabName = chr.GetPrefabName();
        item.CurrentSkin = chr.GetCurrentCharacterSkin();
        item.IdleEnabled = chr.IsIdleEnabled();
        item.SetPosition(chr.GetPosition());
        item.SetRotation(chr.GetRotation());
        item.AnimBoolParameter = chr.GetAnimBoolParam();
    }

    public bool IsCharacterInCacheByName(string name)
    {
        // name must be non-null, since Equals is called on it.
        return CharactersData.Exists(x => name.Equals(x.Name));
    }

    public void RemoveCharacterFromCache(BaseCharacter chr)
    {
        CharactersData.RemoveAll(x => chr.characterName.Equals(x.Name));
    }

    /// <summary>
    /// Rebuilt from scratch on each call. Buildings in their default state are left out, so only
    /// changed buildings are written.
    /// </summary>
    public void UpdateLocationBlock()
    {
        LocationBlock.Clear();
        foreach(KeyValuePair<string, Building> loc in GameController.Instance.Locations.GetBuildings())
        {
            Building b = loc.Value;
            if(b.IsDefaultState())
            {
                continue;
            }

            var item = new LocationSaveItem();
            item.Name = b.buildingName;
            item.State = b.CurrentState;
            item.CurrentSkin = b.CurrentSkin;
            // Skins stays null unless at least one skin option is purchased, so a building with
            // none writes no skin list.
            bool containsSkins = b.SkinOptions.Values.Any(x => x.Purchased);
            if(containsSkins)
            {
                item.Skins = new List<LocationSkinSaveItem>();
                foreach(BuildingSkinOption skinOption in b.SkinOptions.Values)
                {
                    if(skinOption.Purchased)
                    {
                        var skinItem = new LocationSkinSaveItem {skin = skinOption.Name};
                        item.Skins.Add(skinItem);
                    }
                }
            }

            LocationBlock.Add(item);
        }
    }

    /// <summary>
    /// Rebuilt from scratch. Chapters are written first, then event packs, all into the one list,
    /// so a chapter and an event pack with the same key give two entries.
    /// </summary>
    public void UpdateQuestsBlock()
    {
        QuestsBlock.Clear();
        foreach(KeyValuePair<string, Chapter> kv1 in QuestSystem.Instance.Chapters)
        {
            var questPack = new QuestPackSaveItem();
            questPack.Name = kv1.Key;
            // Only the chapter whose key equals CurrentChaperId is marked current and gets a day
            // id; every other pack keeps the defaults false and 0.
            if(QuestSystem.Instance.CurrentChaperId == kv1.Key)
            {
                questPack.Current = true;
                questPack.CurrentDay = QuestSystem.Instance.GetCurrentChapter().CurrentDayId;
            }

            questPack.Quests = new List<QuestSaveItem>();
            foreach(KeyValuePair<int, Day> kv2 in kv1.Value.Days)
            {
                foreach(KeyValuePair<string, Quest> kv3 in kv2.Value.Quests)
                {
                    // Locked quests are not saved. Only quests that have left the locked state
                    // appear in the pack.
                    if(kv3.Value.Status == Quest.State.Locked)
                    {
                        continue;
                    }

                    QuestSaveItem item = CreateQuestSaveItem(kv3.Value);
                    questPack.Quests.Add(item);
                } // foreach all quests in chapter
            } // foreach all days in chapter

            QuestsBlock.Add(questPack);
        }

        foreach(KeyValuePair<string, EventPack> kv1 in QuestSystem.Instance.EventPacks)
        {
            var questPack = new QuestPackSaveItem();
            questPack.Name = kv1.Key;
            questPack.EventPackQuests = new List<QuestSaveItem>();
            foreach(KeyValuePair<string, Quest> kv2 in kv1.Value.EventPackQuests)
            {
                if(kv2.Value.Status == Quest.State.Locked)
                {
                    continue;
                }

                QuestSaveItem item = CreateQuestSaveItem(kv2.Value);
                questPack.EventPackQuests.Add(item);
            }

            QuestsBlock.Add(questPack);
        }
    }

    QuestSaveItem CreateQuestSaveItem(Quest q)
    {
        var item = new QuestSaveItem();
        item.Id = q.Id;
        item.Status = q.Status;
        // Empty names are left as null rather than copied.
        if(!string.IsNullOrEmpty(q.TimedBuilding))
        {
            item.TimedBuilding = q.TimedBuilding;
        }

        item.EndTime = q.GetEndTime();
        item.DurationTotal = q.DurationTotal;
        return item;
    }

    public string GetUserInput(string key)
    {
        var item = InputBlock.FirstOrDefault(x => key.Equals(x.id));
        // Returns an empty string both when the key is missing and when the stored value is null.
        return (item != null) ? item.value ?? string.Empty : string.Empty;
    }

    public void SetUserInput(string key, string value)
    {
        // Empty keys are ignored. A null key passes this check and then throws at Equals.
        if(key == string.Empty)
            return;

        // Upsert by key; a null value is stored as given, and GetUserInput then reads it as empty.
        var item = InputBlock.FirstOrDefault(x => key.Equals(x.id));
        if(item == null)
        {
            InputBlock.Add(new InputSaveItem {id = key, value = value});
        }
        else
        {
            item.value = value;
        }
    }

    /// <summary>
    /// Each check replaces a member only when it is null, so existing data is kept and calling Fix
    /// again changes nothing. A new Progress is filled with start values rather than left at
    /// defaults.
    /// </summary>
    public void Fix()
    {
        if(Progress == null)
        {
            Progress = new ProgressData();
            Progress.FillByStartValues();
        }

        if(Mails == null)
        {
            Mails = new List<MailSaveItem>();
        }

        if(ScheduledFUEs == null)
        {
            ScheduledFUEs = new List<ScheduledFUESaveItem>();
        }

        if(Fixes == null)
        {
            Fixes = new List<string>();
        }

        if(BoostsV3 == null)
        {
            BoostsV3 = new List<BoostsV3SaveItem>();
        }

        if(CharactersData == null)
        {
            CharactersData = new List<CharacterSaveItem>();
        }

        if(LocationBlock == null)
        {
            LocationBlock = new List<LocationSaveItem>();
        }

        if(QuestsBlock == null)
        {
            QuestsBlock = new List<QuestPackSaveItem>();
        }

        if(DailyChallengesBlock == null)
        {
            DailyChallengesBlock = new DailyChallengeHistory();
        }

        if(InputBlock == null)
        {
            InputBlock = new List<InputSaveItem>();
        }

        if(IAPHistoryBlock == null)
        {
            IAPHistoryBlock = new IAPHistory();
        }

        if(AdsHistoryBlock == null)
        {
            AdsHistoryBlock = new AdsHistory();
        }

        if(SHBlock == null)
        {
            SHBlock = new SessionsHistory();
        }

        if(ABT == null)
        {
            ABT = new ABSavesData();
        }

        if(GR == null)
        {
            GR = new GameResourcesBlock();
        }

        if(Roulette == null)
        {
            Roulette = new RouletteBlock();
        }

        if(TB == null)
        {
            TB = new TournamentBlock();
        }

        if(UF == null)
        {
            UF = new UserFeedbackBlock();
        }

        // FixInvitation reads Progress, so it must run after the Progress check above.
        FixJournal();
        FixMagicBox();
        FixInvitation();
    }

    void FixJournal()
    {
        if(JournalBlock == null)
        {
            JournalBlock = new JournalBlock();
        }

        // The block's own lists are checked even when the block was loaded, because a loaded block
        // can still carry null lists.
        if(JournalBlock.stories == null)
        {
            JournalBlock.stories = new List<JournalStorySaveItem>();
        }

        if(JournalBlock.Friends == null)
        {
            JournalBlock.Friends = new List<JournalFriendSaveItem>();
        }

        if(JournalBlock.Historical == null)
        {
            JournalBlock.Historical = new List<HistoricalPhotoSaveItem>();
        }
    }

    void FixMagicBox()
    {
        if(MagicBoxBlock == null)
        {
            MagicBoxBlock = new MagicBoxBlock();
        }

        if(MagicBoxBlock.CharacterSkins == null)
        {
            MagicBoxBlock.CharacterSkins = new List<CharacterSkinSaveItem>();
        }

        if(MagicBoxBlock.PetSkins == null)
        {
            MagicBoxBlock.PetSkins = new List<CharacterSkinSaveItem>();
        }

        if(MagicBoxBlock.PetAnimals == null)
        {
            MagicBoxBlock.PetAnimals = new List<PetAnimalSaveItem>();
        }

        if(MagicBoxBlock.MyShop == null)
        {
            MagicBoxBlock.MyShop = new List<MyShopSaveItem>();
        }

        if(MagicBoxBlock.MyGarden == null)
        {
            MagicBoxBlock.MyGarden = new List<MyGardenSaveItem>();
        }
    } // FixMagicBox()

    void FixInvitation()
    {
        if(InviteBlock == null)
        {
            InviteBlock = new InvitationHistory();
            // Only when the invitation block is missing are these values copied from Progress, so
            // an existing block is never overwritten by Progress.
            InviteBlock.FriendsInvited = Progress.FriendsInvited;
            InviteBlock.InviterSocialId = Progress.InviterSocialId;
            InviteBlock.UpdateFBInviterId();
        }
    }

    public void UpdateVersions()
    {
        Version = 2; // save format version
        // Written together with Version each time UpdateVersions runs.
        VersionX = 3;
    }
}

[Serializable]
public class ScheduledFUESaveItem
{
    public string name;
}

[TypeSerializer(typeof(ExtendedSaveItemSerializer<TournamentBlock>))]
public class TournamentBlock
{
    public TournamentBlock()
    {
    }

    /// <summary>
    /// Either item may be null; nothing here creates them, and Fix creates only the block itself.
    /// </summary>
    [ExtendedDataMember("t")]
    public TournamentSaveItem Tournament { get; set; }

    [ExtendedDataMember("m")]
    public M3TournamentSaveItem M3Tournament { get; set; }
}

[TypeSerializer(typeof(ExtendedSaveItemSerializer<TournamentSaveItem>))]
public class TournamentSaveItem
{
    public TournamentSaveItem()
    {
    }

    [ExtendedDataMember("i")]
    public string Id { get; set; }

    [ExtendedDataMember("p")]
    public int PrevScore { get; set; }

    [ExtendedDataMember("a")]
    public int Add { get; set; }
}

/// <summary>
/// Uses the base serializer's behavior unchanged for ABSavesData.
/// </summary>
public class ABSavesDataSerializer : ExtendedSaveItemSerializer<ABSavesData>
{
}

/// <summary>
/// Uses the base serializer's behavior unchanged for AdsHistoryItem.
/// </summary>
public class AdsHistoryItemSerializer : ExtendedSaveItemSerializer<AdsHistoryItem>
{
}

public class AdsHistorySerializer : ExtendedSaveItemSerializer<AdsHistory>
{
    /// <summary>
    /// OnDeserialize runs only after the base reader has built the object, and it is skipped when
    /// the result is not an AdsHistory.
    /// </summary>
    public override object Deserialize(IJsonReader reader)
    {
        var value = base.Deserialize(reader) as AdsHistory;
        if(value != null)
            value.OnDeserialize();
        return value;
    }

    /// <summary>
    /// OnSerialize runs before the base writer reads the object, so anything it changes is what
    /// gets written; other types are written without it.
    /// </summary>
    public override void Serialize(IJsonWriter writer, object value)
    {
        var item = value as AdsHistory;
        if(item != null)
            item.OnSerialize();
        base.Serialize(writer, value);
    }
}
