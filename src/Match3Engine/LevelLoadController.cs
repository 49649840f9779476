/*
 * Picks match-3 levels by number, reads each level's XML field data and a shared balance table,
 * and builds the play field from that data. Static state holds the sequence mode, the level-number
 * sequence, the loaded level number and the last parsed field data, so it outlives this component,
 * whose Start loads a level for the active mode only when AutoLoad is set. SetLevelSequence or
 * LoadFUELevel choose a mode first. LoadLevelFromSequence or LoadLevelFromSequenceTournament then
 * record a level number and open the task window. LoadLevel and LoadCurrLevel parse the field
 * data, build the field and start the session, and GetLevelTasks turns a level's goals into a map
 * from localized label to (goal id, count).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace Match3Engine
{
    public enum LevelSequenceMod
    {
        None,
        DailyChallangeMode,
        InfinityMode,
        FUEMode
    }

    public class LevelLoadController : MonoSingleton<LevelLoadController>
    {
        #region fieldsTables
        /// <summary>
        /// One-entry cache: GetFieldData returns this object unchanged while its LevelId equals the
        /// requested "st" id.
        /// </summary>
        public static Match3Level.FieldData currFieldData;
        public static Match3Level.LevelBalance currLevelBalance;
        #endregion

        #region LevelSequence
        private static LevelSequenceMod _sequenceMode;
        /// <summary>
        /// Holds only the tail of a sequence, so that sequence number CurrSequenceLength maps to
        /// the last element and earlier numbers are shifted by the missing head.
        /// </summary>
        private static int[] _levelSequence;
        /// <summary>
        /// Parsed once from Levels/Match3Levels on the first GetFieldData call and kept for every
        /// later level.
        /// </summary>
        private static Match3Level.LevelsBalance _levelsBalance;
        public static LevelSequenceMod SequenceMode { get { return _sequenceMode; } }
        public static Match3Type Match3Type { get; set; }
        public static int CurrSequenceNum { get; set; }
        public static int CurrSequenceLength { get; private set; }
        public static int LoadedLevelNum { get; private set; }
        public static string LevelKey { get; private set; }
        public static ABLevelData ABLevelData { get; private set; }
        #endregion

        public bool AutoLoad;

        public int[] debugLevelSequence;

        /// <summary>
        /// Only the None and FUE modes build the field here. Daily and Infinity only record a level
        /// number and open the task window.
        /// </summary>
        private void Start()
        {
            if (AutoLoad)
            {
                int levelNum = 1;
                switch (SequenceMode)
                {
                    case LevelSequenceMod.None:
                        levelNum = GameController.Instance.GetMatch3Level();
                        LoadLevel(levelNum);
                        HUDController.Instance.ShowTaskPanel(levelNum, GetLevelTasks(levelNum), 0.3f);
                        return;
                    case LevelSequenceMod.FUEMode:
                        levelNum = LoadedLevelNum;
                        LoadLevel(levelNum);
                        HUDController.Instance.ShowTaskPanel(levelNum, GetLevelTasks(levelNum), 0.3f);
                        break;
                    case LevelSequenceMod.DailyChallangeMode:
                        // GetSeqFirstLevelNum reads _levelSequence.Length, so this guard keeps a
                        // mode without a stored sequence from dereferencing null.
                        if (_levelSequence != null && _levelSequence.Length > 0)
                            LoadLevelFromSequence(GetSeqFirstLevelNum());
                        break;
                    case LevelSequenceMod.InfinityMode:
                        LoadLevelFromSequenceTournament(GetRandomLevel());
                        break;
                }
            }
        }

        /// <summary>
        /// Resets the position and mode so a later Start falls back to None unless a mode is set
        /// again; _levelSequence itself is kept.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            CurrSequenceNum = 0;
            CurrSequenceLength = 0;
            _sequenceMode = LevelSequenceMod.None;
        }

        public static string match3BG;

        /// <summary>
        /// The mode is stored and match3BG cleared before the empty check, so an empty array still
        /// switches the mode but keeps the old sequence and counters. None and FUE only change the
        /// mode.
        /// </summary>
        public static void SetLevelSequence(LevelSequenceMod mod, int[] sequence, int seqLenght, string customMatch3BG = null)
        {
            _sequenceMode = mod;
            match3BG = string.Empty;
            if (sequence.Length == 0)
                return;

            switch (_sequenceMode)
            {
                case LevelSequenceMod.DailyChallangeMode:
                    _levelSequence = sequence;
                    CurrSequenceLength = seqLenght;
                    // Starts at the first stored position: for seqLenght 10 and a 4-element array,
                    // CurrSequenceNum becomes 10 - 4 + 1 = 7.
                    CurrSequenceNum = GetSeqFirstLevelNum();
                    match3BG = customMatch3BG;
                    break;
                case LevelSequenceMod.InfinityMode:
                    _levelSequence = null;
                    CurrSequenceLength = 0;
                    CurrSequenceNum = 0;
                    break;
            }
        }

        public static bool IsSequenceModeSequence()
        {
            // Only DailyChallangeMode and InfinityMode count as sequence modes.
            return _sequenceMode != LevelSequenceMod.None && _sequenceMode != LevelSequenceMod.FUEMode;
        }

        public static bool IsSequenceComplete()
        {
            // In InfinityMode SetLevelSequence leaves both counters at 0, and the tournament
            // loader never changes them, so 0 >= 0 reports true.
            return IsSequenceModeSequence() ? CurrSequenceNum >= CurrSequenceLength : false;
        }

        /// <summary>
        /// Daily mode steps to the next number, and past CurrSequenceLength the load returns false
        /// with nothing changed. Infinity mode ignores the counters and draws a random level.
        /// </summary>
        public static bool LoadNextLevelFromSequence()
        {
            if(SequenceMode != LevelSequenceMod.InfinityMode)
                return LoadLevelFromSequence(CurrSequenceNum + 1);
            else
			{
                return LoadLevelFromSequenceTournament(GetRandomLevel());
            }
        }

        private static int GetRandomLevel()
        {
            int randLevel = GameController.Instance.GetRandomM3Level();
            return randLevel;
        }

        public static bool RestartLevelSequence()
        {
            return LoadLevelFromSequence(GetSeqFirstLevelNum());
        }

        public static int GetSeqFirstLevelNum()
        {
            // Maps the array's first element to its sequence number, e.g. length 10 with 4 stored
            // levels gives 7.
            return CurrSequenceLength - _levelSequence.Length + 1;
        }

        public static bool LoadLevelFromSequence(int num)
        {
            // For numbers inside the stored tail the index is num - 1 - (length - array length).
            // With length 10 and 4 entries, num 7 reads element 0 and num 10 reads element 3.
            if (IsSequenceModeSequence() && num > 0 && num <= CurrSequenceLength)
            {
                CurrSequenceNum = num;
                LoadedLevelNum = _levelSequence[CurrSequenceNum - 1 - (CurrSequenceLength - _levelSequence.Length)];

                // The window is fetched by its registered name, and no level is built here, only
                // LoadedLevelNum is set.
                UIMatch3TaskAdvancedWindow tasks = UIMainController.Instance.GetWindow<UIMatch3TaskAdvancedWindow>("TasksForLevelAdvanced");
                tasks.OpenWindowSequence();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Callback for the current FUE level, stored by LoadFUELevel and consumed by
        /// OnFUELevelCompeted.
        /// </summary>
        static Action<bool> _onComplete;

        /// <summary>
        /// method use it before loading FUE level.
        /// because, GetLevelTasks will call in Level.Start before loading FUE
        /// </summary>
        public static bool LoadFUELevel(int levelNum, Action<bool> onComplete = null)
        {
            // Only records mode, number and callback; Start or LoadCurrLevel later loads
            // LoadedLevelNum.
            _sequenceMode = LevelSequenceMod.FUEMode;
            LoadedLevelNum = levelNum;
            _onComplete = onComplete;
            return true;
        }

        public static void OnFUELevelCompeted(bool res)
        {
            _onComplete?.Invoke(res);
            // Cleared after the call so a repeated completion report invokes nothing.
            _onComplete = null;
        }
        public static bool LoadLevelFromSequenceTournament(int levelNum)
        {
            // Acts only in InfinityMode and leaves CurrSequenceNum and CurrSequenceLength
            // untouched.
            if(_sequenceMode == LevelSequenceMod.InfinityMode)
            {
                LoadedLevelNum = levelNum;
                UIMatch3TaskAdvancedWindow tasks = UIMainController.Instance.GetWindow<UIMatch3TaskAdvancedWindow>("TasksForLevelAdvanced");
                tasks.OpenWindowSequence();
                return true;
            }

            return false;
        }

        public static void LoadCurrLevel()
        {
            LoadLevel(LoadedLevelNum);
        }

        public static void LoadLevel(int levelNum)
        {
            // The number is recorded before parsing, and StartSession still runs when GetFieldData
            // returns null and CreateLevel does nothing.
            LoadedLevelNum = levelNum;
            CreateLevel(GetFieldData(levelNum));
            SessionAssistant.main.StartSession(levelNum);
        }

        public static void CreateLevel(Match3Level.FieldData fieldData)
        {
            if (fieldData == null)
                return;

            FixLevelTasks(fieldData);

            // The field's size comes from the XML width and height.
            var field = new Field(fieldData.width, fieldData.height);

            // Cleared first so chip kinds from the previous level do not stay in play. Each fruit
            // entry adds its chip id with its spawn probability.
            ChipSet.Clear();
            foreach (var fruit in fieldData.fruits)
            {
                ChipSet.AddChip(fruit.num, fruit.probability);
            }

            FieldAssistant.main.CreateField(field, fieldData);
        }

        public static Dictionary<string, KeyValuePair<int, int>> GetCurrLevelTasks()
        {
            return GetLevelTasks(LoadedLevelNum);
        }

        public static int GetLevelСomplexity(int levelNum)
        {
            // Levels above playableLevelsLimit return -1 without reading any data, e.g. limit 500
            // and level 501 give an excess of 1.
            int exceedingLevelNum = levelNum - ResourceManager.GetGameSettings().playableLevelsLimit;
            if (exceedingLevelNum > 0)
                return -1;
            else
                return GetFieldData(levelNum).complexity;
        }

        /// <summary>
        /// Returns an empty map when the level data is missing but null when the data has no goals.
        /// Add throws if two goals produce the same localized label, e.g. goal1 and goal2 with the
        /// same colorId.
        /// </summary>
        public static Dictionary<string, KeyValuePair<int, int>> GetLevelTasks(int levelNum)
        {
            Match3Level.FieldData fieldData = GetFieldData(levelNum);

            var dictionary = new Dictionary<string, KeyValuePair<int, int>>();
            if (fieldData == null)
                return dictionary;

            FixLevelTasks(fieldData);

            if (fieldData.photoFragment != null && !String.IsNullOrEmpty(fieldData.photoFragment.photoId))
                dictionary.Add(LocalizationUtils.GetPluralized("CollectGnome", "Match3", 1), new KeyValuePair<int, int>(11, 1));

            if (fieldData.turtleGoal != null)
                dictionary.Add(LocalizationUtils.GetPluralized("CollectTurtle", "Match3", fieldData.turtleGoal.count), new KeyValuePair<int, int>(52, fieldData.turtleGoal.count));

            if (fieldData.bubbleGoal != null)
                dictionary.Add(LocalizationUtils.GetPluralized("CollectBubble", "Match3", fieldData.bubbleGoal.count), new KeyValuePair<int, int>(54, fieldData.bubbleGoal.count));

            if (fieldData.snailGoal != null)
                dictionary.Add(LocalizationUtils.GetPluralized("CollectSnail", "Match3", fieldData.snailGoal.count), new KeyValuePair<int, int>(50, fieldData.snailGoal.count));

            if (fieldData.fruitsBasketGoal != null)
                dictionary.Add(LocalizationUtils.GetPluralized("CollectBasket", "Match3", fieldData.fruitsBasketGoal.count), new KeyValuePair<int, int>(53, fieldData.fruitsBasketGoal.count));

            if (fieldData.jam != null)
                dictionary.Add(LocalizationUtils.GetPluralized("CollectJam", "Match3", fieldData.jam.total), new KeyValuePair<int, int>(8, fieldData.jam.total));

            if (fieldData.goal1 != null)
                dictionary.Add(LocalizationUtils.GetPluralized(Constants.COLLECT_CHIP_LOC[fieldData.goal1.colorId], "Match3", fieldData.goal1.count), new KeyValuePair<int, int>(fieldData.goal1.colorId, fieldData.goal1.count));

            if (fieldData.goal2 != null)
                dictionary.Add(LocalizationUtils.GetPluralized(Constants.COLLECT_CHIP_LOC[fieldData.goal2.colorId], "Match3", fieldData.goal2.count), new KeyValuePair<int, int>(fieldData.goal2.colorId,fieldData.goal2.count));

            if (fieldData.goal3 != null)
                dictionary.Add(LocalizationUtils.GetPluralized(Constants.COLLECT_CHIP_LOC[fieldData.goal3.colorId], "Match3", fieldData.goal3.count), new KeyValuePair<int, int>(fieldData.goal3.colorId, fieldData.goal3.count));

            // Honey clearing carries no count, so its pair stores 0.
            if (fieldData.yogurt != null)
                dictionary.Add(Language.Get("ClearHoney", "Match3"), new KeyValuePair<int, int>(16, 0));

            if (fieldData.lizardSettings != null)
                dictionary.Add(LocalizationUtils.GetPluralized("CollectLizards", "Match3", fieldData.lizardSettings.squidLevelTarget), new KeyValuePair<int, int>(15, fieldData.lizardSettings.squidLevelTarget));

            if (fieldData.starGoal1 != null)
                dictionary.Add(LocalizationUtils.GetPluralized(Constants.COLLECT_CHIP_LOC[fieldData.starGoal1.colorId], "Match3", fieldData.starGoal1.count), new KeyValuePair<int, int>(fieldData.starGoal1.colorId, fieldData.starGoal1.count));

            if (fieldData.starGoal2 != null)
                dictionary.Add(LocalizationUtils.GetPluralized(Constants.COLLECT_CHIP_LOC[fieldData.starGoal2.colorId], "Match3", fieldData.starGoal2.count), new KeyValuePair<int, int>(fieldData.starGoal2.colorId, fieldData.starGoal2.count));

            int coinsCount = 0;
            // Each cell whose mud text contains "coins" adds one coin goal, so three such cells
            // give a count of 3.
            foreach (Match3Level.LineData lineData in fieldData.lines)
            {
                foreach (Match3Level.CellData cellData in lineData.cells)
                {
                    if (!string.IsNullOrEmpty(cellData.mud) && cellData.mud.Contains("coins"))
                        coinsCount++;
                }
            }

			if (coinsCount > 0)
				dictionary.Add(LocalizationUtils.GetPluralized(Constants.COLLECT_CHIP_LOC[12], "Match3", coinsCount), new KeyValuePair<int, int>(12, coinsCount)); // tile_coin == 12

			// An empty map becomes null here, unlike the missing-data case above.
			return dictionary.Count > 0 ? dictionary : null;
        }

        public static void FixLevelTasks(Match3Level.FieldData fieldData)
        {
            // Only sets the flag, so later calls on the same object return at once.
            if (fieldData == null || fieldData.fixedTasks)
                return;

            fieldData.fixedTasks = true;
        }

        /// <summary>
        /// The balance table is loaded first. Field data then comes from the A/B asset when
        /// GameController supplies one, or else from Levels/st###, and the result is cached in
        /// currFieldData.
        /// </summary>
        public static Match3Level.FieldData GetFieldData(int levelNum)
        {
            if (_levelsBalance == null)
            {
                TextAsset ta = MonoSingleton<AssetBundlesLoader>.Instance.GetSettingsXMLAsset(null, "Levels/Match3Levels");

                // If the asset is missing, _levelsBalance stays null and loading is tried again on
                // the next call.
                if (ta)
                {
                    LevelLoaderXML levelLoaderXml = new LevelLoaderXML(new MemoryStream(ta.bytes));
                    _levelsBalance = levelLoaderXml.Load<Match3Level.LevelsBalance>();
                }
            }

            // "D3" pads to three digits: level 7 becomes "st007", while 1234 stays "st1234".
            string tempLevelNum = "st" + levelNum.ToString("D3");
            // A cache hit returns before ABLevelData and currLevelBalance are refreshed, so both
            // keep the values from the earlier parse.
            if (currFieldData != null && currFieldData.LevelId == tempLevelNum) {
                return currFieldData;
            }

            string path = "Levels/" + tempLevelNum;

            // A non-null A/B entry takes precedence over the level file under Levels/.
            ABLevelData = GameController.Instance.AB.GetABLevelData(levelNum);
            TextAsset textAsset;
            if (ABLevelData != null)
                textAsset = ABLevelData.asset.asset;
            else
                textAsset = MonoSingleton<AssetBundlesLoader>.Instance.GetSettingsXMLAsset(null, path);

            if (!textAsset)
            {
                Debug.Log("No such resource: " + path);
                return null;
            }

            LevelLoaderXML levelLoader = new LevelLoaderXML(new MemoryStream(textAsset.bytes));
            Match3Level.LevelData data = levelLoader.Load<Match3Level.LevelData>();

            // The parsed field data is tagged with its id so the cache check above matches it next
            // time.
            currFieldData = data.levelData;
            currFieldData.LevelId = tempLevelNum;

            currLevelBalance = null;

            // The balance entry is first looked up by the A/B asset's name and then, if none is
            // found, by the st### id.
            currLevelBalance = ABLevelData == null ? null : _levelsBalance.GetLevelBalanceByLevelId(ABLevelData.asset.asset.name);

            if (currLevelBalance == null)
                currLevelBalance = _levelsBalance.GetLevelBalanceByLevelId(tempLevelNum);

            return currFieldData;
        }
    }
}
