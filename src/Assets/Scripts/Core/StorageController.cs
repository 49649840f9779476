/*
 * Holds the game's loaded save data in a singleton that persists across scenes and pushes that
 * data into the live game systems. ReadAll fetches the local saves, or starts an empty set, and
 * must run first, since every accessor and Apply method dereferences SavesData. The Apply methods
 * and SpawnSavedCharacters then copy the saved state onto quests, buildings, the journal and scene
 * characters. SaveAll gathers state back, writes it locally and uploads it. A shared _busy flag
 * makes ReadAll, SaveAll and ApplyQuestProgress bail out while another pass is in progress, and
 * the remaining methods write, read and parse the asset-bundle version list for
 * AssetBundlesLoader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using Assets.Scripts.Quests;
using CharacterSystem;
using DG.Tweening;
using DG.Tweening.Core.Easing;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Core
{
	public class StorageController : MonoSingleton<StorageController>
	{
		public const string SAVE_FILENAME = "data.json";
		public const string SAVE_FILENAME_MSG_PACK = "datamp.json";
		public const string SETTINGS_FILENAME = "settings.xml";
		/// <summary>
		/// Format string whose {0} is the major bundle version; with a major version of 3 it yields
		/// bundles_gv3.json.
		/// </summary>
		public const string BUNDLES_FILENAME = "bundles_gv{0}.json";
		/// <summary>
		/// Set for the duration of ReadAll and SaveAll; ReadAll, SaveAll and ApplyQuestProgress
		/// check it and return early while it is set.
		/// </summary>
		private bool _busy;

		/// <summary>
		/// Captured from the main camera in SaveAll and applied in ReadAll; Vector3.zero is treated
		/// as "nothing captured" and is not applied.
		/// </summary>
		public Vector3 CameraPosition;

		public StorageController()
		{
		}

		/// <summary>
		/// Null until ReadAll runs; the section accessors below read straight through it, so they
		/// throw a NullReferenceException before then.
		/// </summary>
		public SavesData SavesData { get; set; }

		public ProgressData Progress
		{
			get
			{
				return SavesData.Progress;
			}
		}

		public IAPHistory IAPHistory
		{
			get
			{
				return SavesData.IAPHistoryBlock;
			}
		}

		public DailyChallengeHistory DCHistory
		{
			get
			{
				return SavesData.DailyChallengesBlock;
			}
		}

		public AdsHistory AdsHistory
		{
			get
			{
				return SavesData.AdsHistoryBlock;
			}
		}

		public SessionsHistory SessionsHistory
		{
			get
			{
				return SavesData.SHBlock;
			}
		}

		public InvitationHistory InvitationHistory
		{
			get
			{
				return SavesData.InviteBlock;
			}
		}

        public bool isReady { get; private set;}

		protected override void Init()
		{
			base.Init();
			// Keeps this object alive across scene loads, so the loaded SavesData stays available
			// when scenes change.
			DontDestroyOnLoad(this);

			// Stays false until a ReadAll pass completes.
			isReady = false;
		}

		public int GetLastSessionTime()
		{
			return Progress.SaveTime;
		}

		public void ReadAll()
		{
			SavesData = GlobalStorageController.Instance.LocalStorage.GetLocalSaves();
			// A missing local save becomes a fresh SavesData, so later calls never see null here.
			if (SavesData == null) SavesData = new SavesData();

			// Fix runs on both loaded and freshly created data, before anything else in this pass
			// reads it.
			SavesData.Fix();
			if (ResourceManager.GetGeneralSettings().DebugMode)
				Debug.LogFormat("Read All called, busy: {0}", _busy);

			// The busy check comes after SavesData is replaced, so a reentrant call still reloads
			// the data but skips the camera restore and the isReady update.
			if (_busy)
				return;

			_busy = true;

			if (Server.Server.HasInstance && Server.Server.Instance.Cheat)
			{
			}

			CameraController cc = GameController.Instance.GetMainCamera();
			// Only moves the camera when a position was captured by an earlier SaveAll; a zero
			// vector counts as none.
			if (cc != null && CameraPosition != Vector3.zero)
				cc.MoveCameraToPosition(CameraPosition, cc.defaultLerpValue);

			isReady = true;

			_busy = false;
		}

		public void SaveAll(bool fromMatch3 = false)
		{
			// Saving is skipped when nothing is loaded, on the match-3 scene unless the caller
			// passes fromMatch3, while a cutscene action sequence runs, and during another read or
			// save.
			if (SavesData == null) return;
			if (!fromMatch3 && SceneLoader.Instance.CurrentSceneName == "Match3Scene")
				return;
			if (Cutscene.ActionManager.HasInstance && Cutscene.ActionManager.Instance.IsRunning) return;
			if (_busy) return;

			_busy = true;
			CameraController cc = GameController.Instance.GetMainCamera();
			// Captures the camera position so the next ReadAll can restore it.
			if (cc)
				CameraPosition = cc.GetPosition();

			// Update refreshes the data before it is written locally and then uploaded, in that
			// order.
			SavesData.Update();
			GlobalStorageController.Instance.LocalStorage.SaveUserProgress(SavesData);

			GameServer.Instance.UploadSave(SavesData);
			GameServer.Instance.SessionTracker.SaveSession();

			_busy = false;
		}

		/// <summary>
		/// Reads "VersionX" from the parsed save and falls back to "Version" when that is 0 or
		/// missing; a null JSON counts as version 0. For example, {"Version":2} gives 2 and
		/// therefore SaveSerializerV2.
		/// </summary>
		private ISaveSerializer GetSaveSerializerByJSON(JSONClass savesJson)
		{
			int version = 0;
			if (savesJson != null)
			{
                version = savesJson["VersionX"].AsInt;
				if (version == 0)
					version = savesJson["Version"].AsInt;
			}

			return GetSaveSerializerByVersion(version);
		}

		/// <summary>
		/// 0 and 1 map to V1 and 2 maps to V2; every other value, including negatives and higher
		/// numbers such as 4, falls through to V3.
		/// </summary>
		private ISaveSerializer GetSaveSerializerByVersion(int version)
		{
			switch (version)
			{
				case 0:
				case 1:
					return new SaveSerializerV1();
				case 2:
					return new SaveSerializerV2();
			}

			return new SaveSerializerV3();
		}
        #region Character

        public void AddCharactersInCache(ICachedCharacter chr)
		{
			SavesData.AddCharactersData(chr);
		}

		public bool IsCharacterInCacheByName(string name)
		{
			return SavesData.IsCharacterInCacheByName(name);
		}

		public void RemoveCharacterFromCache(BaseCharacter chr)
		{
			SavesData.RemoveCharacterFromCache(chr);
		}

		/// <summary>
		/// Creates scene instances for saved characters. Without reset, names that already map to a
		/// live object are skipped; with reset, every saved character is created again.
		/// </summary>
		public void SpawnSavedCharacters(bool reset = false)
		{
			Scene curScene = SceneManager.GetActiveScene();
			if (curScene.name == "Match3Scene") return;

			GameController gameController = GameController.Instance;
			var characters = gameController.Characters.GetAllCharacters();
			foreach (CharacterSaveItem chr in SavesData.CharactersData)
			{
				if (!reset)
				{
					// Unity's == null is also true for destroyed objects, so names whose object
					// was destroyed are spawned again.
					if (characters.ContainsKey(chr.Name) && characters[chr.Name] != null)
						continue;
				}

				if (ResourceManager.GetGeneralSettings().DebugMode)
					Debug.LogFormat("Spawning {0}", chr.Name);

				string npcPrefab = chr.PrefabName;
				if (String.IsNullOrEmpty(chr.PrefabName))
					npcPrefab = chr.Name; // backward compatibility

				BaseCharacter result = gameController.Characters.CreateCharacterInScene(npcPrefab, chr.GetPosition(), chr.GetRotation(), chr.IdleEnabled, chr.CurrentSkin);
				// SetAnimToCharacter returns early on a null result, so a failed creation is
				// skipped here.
				SetAnimToCharacter(result, chr.AnimBoolParameter);
			}

			// Afterwards, entries still holding null or destroyed objects are dropped from the
			// characters dictionary.
			RemoveUnusedCharacters(characters);
		}

		private void RemoveUnusedCharacters(Dictionary<string, BaseCharacter> chars)
		{
			// Keys are collected first because removing from a Dictionary while enumerating it
			// throws.
			List<string> toRemove = new List<string>();
			foreach (var chr in chars)
			{
				if (chr.Value == null)
					toRemove.Add(chr.Key);
			}

			foreach (string s in toRemove)
				chars.Remove(s);
		}

		private void SetAnimToCharacter(BaseCharacter character, string animParameter)
		{
			// A character whose AI marks it as the main character keeps its own animation state.
			if (character == null || (character.CharacterAI && character.CharacterAI.MainCharacter))
				return;

			CharacterAnimatorController cac = character.GetComponent<CharacterAnimatorController>();
			if (cac && !String.IsNullOrEmpty(animParameter))
				cac.PlayBoolAnimation(animParameter, true);
		}


        #endregion


        #region Quests

        /// <summary>
        /// Copies one saved quest onto the live quest found through the lookup delegates; ids the
        /// lookup does not contain are ignored.
        /// </summary>
        private void ApplyQuestProgress(QuestSaveItem qsi, Func<string, Quest> getQuestFunc, Predicate<string> containsQuestFunc)
        {
            if (!containsQuestFunc(qsi.Id)) return;

            Quest q = getQuestFunc(qsi.Id);
            q.Status = qsi.Status;
            q.TimedBuilding = qsi.TimedBuilding;

            // The timer is restored only when a duration was saved and the quest is neither
            // complete nor locked; RestartTimer receives the saved end time.
            if (qsi.DurationTotal > 0 && q.Status != Quest.State.Complete && q.Status != Quest.State.Locked)
            {
                q.DurationTotal = qsi.DurationTotal;
                q.RestartTimer(qsi.EndTime);
            }
        }

        /// <summary>
        /// Reopens follow-up quests implied by a loaded status: a building or complete quest makes
        /// its QuestsOnStart available, and a complete one also makes its QuestsOnFinish available.
        /// Ids missing from the lookup are skipped.
        /// </summary>
        private void UpdateQuestsDependencies(QuestSaveItem qsi, Func<string, Quest> getQuestFunc, Predicate<string> containsQuestFunc)
        {
            if (!containsQuestFunc(qsi.Id)) return;

            Quest q = getQuestFunc(qsi.Id);

            if (q.Status == Quest.State.Building || q.Status == Quest.State.Complete)
            {
                foreach (string onStartId in q.QuestsOnStart)
                {
                    if (containsQuestFunc(onStartId))
                        getQuestFunc(onStartId).MakeAvailable(false);
                }
            }

            if (q.Status == Quest.State.Complete)
            {
                foreach (string onFinishId in q.QuestsOnFinish)
                {
                    if (containsQuestFunc(onFinishId))
                        getQuestFunc(onFinishId).MakeAvailable(false);
                }
            }
        }

        /// <summary>
        /// Restores one saved pack, which can match a chapter, an event pack, or both by name.
        /// </summary>
        private void ApplyQuestProgress(QuestPackSaveItem pack)
        {
            if (QuestSystem.Instance.Chapters.ContainsKey(pack.Name))
            {
                Chapter chap = QuestSystem.Instance.Chapters[pack.Name];
                chap.CurrentDayId = 1; // по умолчанию

                // Each saved quest is offered to every day; only days whose quest dictionary
                // contains the id apply it.
                foreach (QuestSaveItem qsi in pack.Quests)
                {
                    foreach(KeyValuePair<int, Day> pair in chap.Days)
                    {
                        ApplyQuestProgress(
                            qsi,
                            x => pair.Value.Quests[x],
                            x => pair.Value.Quests.ContainsKey(x));
                    }
                }
                // Dependencies are resolved in a separate pass after every saved status is
                // applied, so each check sees the loaded status of the whole chapter.
                foreach (QuestSaveItem qsi in pack.Quests)
                {
                    foreach (KeyValuePair<int, Day> pair in chap.Days)
                    {
                        UpdateQuestsDependencies(
                            qsi,
                            x => pair.Value.Quests[x],
                            x => pair.Value.Quests.ContainsKey(x));
                    }
                }
            }

            if (QuestSystem.Instance.EventPacks.ContainsKey(pack.Name))
            {
                EventPack eP = QuestSystem.Instance.EventPacks[pack.Name];

                // Event pack quests use the same two passes: statuses first, then dependencies.
                foreach (QuestSaveItem qsi in pack.EventPackQuests)
                    ApplyQuestProgress(qsi, x => eP.EventPackQuests[x], x => eP.EventPackQuests.ContainsKey(x));
                foreach (QuestSaveItem qsi in pack.EventPackQuests)
                    UpdateQuestsDependencies(qsi, x => eP.EventPackQuests[x], x => eP.EventPackQuests.ContainsKey(x));
            }
		}

        /// <summary>
        /// Returns false without applying anything while busy or when the save has no quest block;
        /// otherwise it applies every pack and returns true.
        /// </summary>
        public bool ApplyQuestProgress()
        {
            if (_busy) return false;
            if (SavesData.QuestsBlock == null) return false;

			foreach (QuestPackSaveItem qpsi in SavesData.QuestsBlock)
			{
				ApplyQuestProgress(qpsi);
			}

            // The last pack flagged Current with a quest list becomes the current chapter; if no
            // pack qualifies, the current chapter is left unchanged.
            QuestPackSaveItem lastPack = SavesData.QuestsBlock.LastOrDefault(x => x.Quests != null && x.Current);

            if (lastPack != null)
            {
                QuestSystem.Instance.CurrentChaperId = lastPack.Name;
                Chapter curChap = QuestSystem.Instance.GetCurrentChapter();
                if (curChap != null)
                    curChap.CurrentDayId = lastPack.CurrentDay;
                else
                {
                    Debug.LogError("CURRENT CHAPTER IS NULL " + QuestSystem.Instance.CurrentChaperId);
                }
            }


            return true;
        }

        #endregion

        #region Location

        /// <summary>
        /// Returns false when the save has no location block; buildings named in the save but
        /// missing from the location are skipped.
        /// </summary>
        public bool ApplyLocationProgress()
		{
			if (SavesData.LocationBlock == null) return false;
			foreach (LocationSaveItem lsi in SavesData.LocationBlock)
			{
				if (GameController.Instance.Locations.GetBuildings().ContainsKey(lsi.Name))
				{
					Building building = GameController.Instance.Locations.GetBuildingByName(lsi.Name);
					if (lsi.Skins != null)
					{
						// A skin is marked purchased only if the building offers it; empty names
						// and unknown skins are ignored.
						var skins = lsi.Skins.Select(x => x.skin);
						foreach (string skin in skins)
						{
							if (String.IsNullOrEmpty(skin))
								continue;
							if (building.SkinOptions.ContainsKey(skin))
								building.SkinOptions[skin].Purchased = true;
						}
					}

					// The state is applied before the current skin.
					building.SetInitialState(lsi.State);
					building.SetInitialSkin(lsi.CurrentSkin);
				}
			}

			return true;
		}

        #endregion

		public void ApplyJournalProgress()
		{
			GameController.Instance.Journal.ApplyProgress();
		}

        /// <summary>
        /// Rejects an empty string before touching the file, otherwise replaces any previous cached
        /// file and then parses the same text.
        /// </summary>
        public bool SaveBundlesList(string str)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(str);
			if (bytes.Length < 1) return false;

			using (FileStream stream = File.Create(Application.persistentDataPath + "/" + GetBundlesFileName()))
			{
				stream.Write(bytes, 0, bytes.Length);
				stream.Flush();
				stream.Close();
			}

			return ReadBundlesJson(str);
		}

		public bool ReadBundlesListFromFile()
		{
			if (ResourceManager.GetGeneralSettings().DebugMode)
			{
				Debug.Log("Try read file from path: " + Application.persistentDataPath + "/" + GetBundlesFileName());
			}
			// Without a cached file there is nothing to parse, so the caller gets false.
			if (!File.Exists(Application.persistentDataPath + "/" + GetBundlesFileName()))
			{
				Debug.LogError("Bundles file not exists");
				return false;
			}

			if (ResourceManager.GetGeneralSettings().DebugMode)
			{
				Debug.Log("Try to write file to path: " + Application.persistentDataPath + "/" + GetBundlesFileName());
			}
			byte[] str = File.ReadAllBytes(Application.persistentDataPath + "/" + GetBundlesFileName());
			string json = Encoding.UTF8.GetString(str);
			return ReadBundlesJson(json);
		}

		/// <summary>
		/// Expects {"data": {bundleName: version, ...}} and clears the loader's list before adding
		/// entries. Any exception inside the try, including a missing data object, is logged and
		/// returns false, which can leave the list cleared or only partly filled.
		/// </summary>
		private bool ReadBundlesJson(string str)
		{
			JSONNode bundles = JSON.Parse(str);
			try
			{
				MonoSingleton<AssetBundlesLoader>.Instance.ClearBundleParams();
				JSONClass data = bundles.AsObject["data"] as JSONClass;
				foreach (var value in data)
				{
					BundleParams p = new BundleParams();
					// Each child of a SimpleJSON object enumerates as a KeyValuePair of name and
					// node, so the key is the bundle name and the value its version.
					var pair = value as KeyValuePair<string, JSONNode>?;
					p.name = pair.Value.Key;
					int version = pair.Value.Value.AsInt;
					p.version = version;
					p.fullVersion = GetFullBundleVersion(version);
					// With base URL B, bundle type T, major version 3 and the entry "ui": 12, the
					// result is B + "v2-bundles/T/gv3/v12/ui.bundle".
					p.fileName = string.Format("{0}{1}{2}/gv{3}/v{4}/{5}.bundle", 
                        ConstantsNetwork.GetBaseURL(), 
                        "v2-bundles/", 
                        ConstantsNetwork.GetBundleType(), 
                        ResourceManager.GetGeneralSettings().MajorBundleVersionInt, 
                        version, 
                        p.name);
					MonoSingleton<AssetBundlesLoader>.Instance.AddBundleParams(p);
				}
			}
			catch (Exception e)
			{
				Debug.LogFormat("Exception reading bundles json {0}", e.Message);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Registers each entry of the bundle list asset as a streaming-assets bundle whose file
		/// name is the bundle name plus .bundle; returns silently if the asset cannot be loaded.
		/// </summary>
		public void ReadStreamingAssetsJson()
		{
			MonoSingleton<AssetBundlesLoader>.Instance.ClearStreamingAssetsParams();
			// Only the bare file name, StreamingAssetsBundleList, is passed to the resource
			// lookup.
			string name = Path.GetFileNameWithoutExtension("Assets/Resources/StreamingAssetsBundleList.asset");
			StreamingAssetsBundlesVersions r = ResourceManager.GetResource<StreamingAssetsBundlesVersions>(name, string.Empty);

			if (r == null)
				return;

			foreach (BundleVersion bundle in r.versions)
			{
				BundleParams p = new BundleParams();
				p.name = bundle.name;
				int version = bundle.version;
				p.version = version;
				p.fullVersion = GetFullBundleVersion(version);
				p.fileName = string.Format("{0}.bundle", p.name);
				p.isStreamingAssets = true;
				MonoSingleton<AssetBundlesLoader>.Instance.AddStreamingAssetsParams(p);
			}
		}

		private string GetBundlesFileName()
		{
			return string.Format(BUNDLES_FILENAME, ResourceManager.GetGeneralSettings().MajorBundleVersionInt);
		}

		private int GetFullBundleVersion(int version)
		{
			// Major version 3 and bundle version 12 give 30012; the two parts stay distinguishable
			// only while version is below 10000.
			return ResourceManager.GetGeneralSettings().MajorBundleVersionInt * 10000 + version;
		}
	}
}
