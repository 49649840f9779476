/*
 * Runs one level session as a single scene-wide instance reached through the static main.
 * StartSession rebuilds the level logic and launches three coroutines that share this component's
 * busy counters and the static EventCount. The first resolves ready-made matches automatically.
 * The second shows a hint after idle time. The third reshuffles the board when no valid swap is
 * left. FindMoves tests each adjacent swap by swapping chips in place and swapping them back.
 * MatchSolution collects a matched line and either collapses it into a bomb or processes each
 * chip's match; SoftReset and EndSession stop all of this again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using System;
using System.Linq;
using UnityEngine.Purchasing;
using DG.Tweening;
using Match3Engine.NewFUE;
using Debug = UnityEngine.Debug;

namespace Match3Engine {

    public class SessionAssistant : MonoBehaviour {

        /// <summary>
        /// A dictionary filled from SelectionControl class. Used for the selection of chips within that class.
        /// </summary>
        public static Dictionary<Type, List<Slot>> SelectedSlots;
        /// <summary>
        /// Set in Awake, so every static helper here works on the most recently awakened instance
        /// and returns early while it is null.
        /// </summary>
        public static SessionAssistant main;
        /// <summary>
        /// Added as a component in StartSession and destroyed in SoftReset, so it is null between
        /// sessions.
        /// </summary>
        public static CollectLevelLogic logic;
        [HideInInspector]
        public int animate, matching, gravity;
        [HideInInspector]
        public int processing, changes;
        [HideInInspector]
        public int waiting;
        [HideInInspector]
        public int lastMovementId;
        [HideInInspector]
        public bool isPlaying;
        [HideInInspector]
        public bool showHint = true;
        /// <summary>
        /// When false, a match of four or more still takes the bomb branch in MatchSolution but
        /// skips CollapseChipsToBomb; DisableMatchingBombs sets it and FullReset does not restore
        /// it.
        /// </summary>
        public bool canMatchBombs = true;
        public bool _debug;

        /// <summary>
        /// A candidate swap between two adjacent cells; potencial is the sum of the potentials
        /// found at both cells after the swap, and solution is the stronger of those two results.
        /// </summary>
        public class Move {
            public int fromX, fromY;
            public int toX, toY;
            public Solution solution;
            public int potencial;
            public bool powerup;
        }

        /// <summary>
        /// A ready-made match centred on (x, y); h and v mark the matched directions, and negH/posH
        /// and negV/posV are the run lengths left/right and down/up of the centre, as ShowHint
        /// walks them.
        /// </summary>
        public class Solution {
            public int count;
            public int potencial;
            public int id;
            public int x, y;
            public bool v, h;
            public int posV, negV, posH, negH;
        }

        public class BombSolution : Solution {
            public Slot[] slots;
        }

        /// <summary>
        /// Reads 0 when no level logic exists; the setter writes straight through to logic, so it
        /// needs a live session.
        /// </summary>
        public static int MovesCount {
            get {
                if (SessionAssistant.logic != null) {
                    return SessionAssistant.logic.MovesCount;
                } else {
                    return 0;
                }
            }
            set {
                SessionAssistant.logic.MovesCount = value;
            }
        }

        public static float TimeLeft {
            get {
                if (SessionAssistant.logic) {
                    return SessionAssistant.logic.TimeLeft;
                } else {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Bumped on session start, on every matched solution and on every shuffle pass; the hint
        /// and shuffle routines act only when it has grown since they last looked.
        /// </summary>
        public static int EventCount { get; set; }
        public static bool IsPlaying { get { return main && main.isPlaying; } }

        /// <summary>
        /// Zeroes every counter and the movement id before SoftReset, then leaves the session
        /// stopped with hints enabled.
        /// </summary>
        public static void FullReset() {
            if (main == null) {
                return;
            }
            main.animate = 0;
            main.gravity = 0;
            main.matching = 0;
            main.processing = 0;
            main.changes = 0;
            main.waiting = 0;
            main.lastMovementId = 0;
            SoftReset();
            main.isPlaying = false;
            main.showHint = true;
        }

        /// <summary>
        /// Stopping all coroutines here also ends the three session routines, so StartSession must
        /// start them again; the logic component is destroyed rather than reused.
        /// </summary>
        public static void SoftReset() {
            if (main == null) {
                return;
            }
            EventCount = 0;

            main.StopAllCoroutines();
            if (logic) {
                logic.StopAllCoroutines();
                Destroy(logic);
            }

            FUEController.StopTutor();
            SelectedSlots.Clear();
        }

        /// <summary>
        /// Callers get the same list instance on every call for a given type, so changes they make
        /// to it are shared.
        /// </summary>
        public static List<Slot> GetSelectedSlots(Type t) {
            if (!SelectedSlots.ContainsKey(t)) {
                SelectedSlots.Add(t, new List<Slot>());
            }
            return SelectedSlots[t];
        }

        /// <summary>
        /// SelectedSlots is created here, at the same point main is set; the null check on main in
        /// the reset methods therefore also guarantees the dictionary exists.
        /// </summary>
        void Awake() {
            main = this;

            SelectedSlots = new Dictionary<Type, List<Slot>>();
        }

        void Start() {
            AudioAssistant.main.PlayMusic("Menu");
        }

        void OnDestroy() {
            if (SelectedSlots != null) {
                SelectedSlots.Clear();
            }
        }

        /// <summary>
        /// A slot counts as locked by its own flag or by any block, lock-chip or honey layer above
        /// zero on the field; transporters count only when withoutTransporters is true.
        /// </summary>
        public static bool IsSlotLocked(Slot slot, bool withoutTransporters = false) {
            if (slot.locked) {
                return true;
            }
            Field field = FieldAssistant.main.field;
            if (field.blocks[slot.x, slot.y] > 0) {
                return true;
            }
            if (field.lockchip[slot.x, slot.y] > 0) {
                return true;
            }
            if (field.honey[slot.x, slot.y] > 0) {
                return true;
            }
            if (withoutTransporters && field.transporters[slot.x, slot.y] > 0) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Initialize level state
        /// </summary>
        public void StartSession(int levelNum = 1) {
            // Runs first so any earlier logic component and running routines are gone before a new
            // logic is added.
            SoftReset();
            MonoSingleton<HUDController>.Instance.ResetToInitialState();
            AudioAssistant.main.PlayMusic("Field");
            this.isPlaying = true;

            //start level
            logic = base.gameObject.AddComponent<CollectLevelLogic>();
            logic.ABLevelData = LevelLoadController.ABLevelData;
            // Initialize runs before AddBoostersOnField further down, so boosters are placed on a
            // field that already holds the loaded level data.
            logic.Initialize(levelNum, FieldAssistant.main.fieldData);

            // Moves EventCount above zero so the first idle check in the shuffle and hint routines
            // fires once for the new board.
            EventCount++;

            // Infinity mode never starts a tutorial; every other mode checks the settings for one.
            if (LevelLoadController.SequenceMode != LevelSequenceMod.InfinityMode) {
                StartFUE();
            }

            logic.AddBoostersOnField();

            switch(LevelLoadController.SequenceMode)
            {
                case LevelSequenceMod.FUEMode:
                    MonoSingleton<HUDController>.Instance.SetNoLevelNum();
                    break;
                case LevelSequenceMod.DailyChallangeMode:
                    MonoSingleton<HUDController>.Instance.SetSeqLevelNum(LevelLoadController.CurrSequenceNum, LevelLoadController.CurrSequenceLength);
                    break;
                case LevelSequenceMod.InfinityMode:
                    MonoSingleton<HUDController>.Instance.SetInfLevelNum();
                    break;
                default:
                    MonoSingleton<HUDController>.Instance.SetLevelNum(levelNum);
                    break;
            }

            MonoSingleton<HUDController>.Instance.SetMovesCount(SessionAssistant.MovesCount);

            // Input is unlocked before the routines start; they run from the next frame on.
            ControlAssistant.UnlockInput();

            StartCoroutine(ShowingHintRoutine());
            StartCoroutine(ShuffleRoutine());
            StartCoroutine(FindingSolutionsRoutine());

            if (ResourceManager.GetGeneralSettings().DebugMode) {
                Debug.Log("StartSession: New Session Started");
            }
        }

        /// <summary>
        /// A tutorial starts only when settings hold an entry for the loaded level and match-3
        /// type, tutorials are not disabled, the entry yields a mechanic and its key is non-empty.
        /// The controller component (a time level's own on a time level) is added as soon as the
        /// entry exists, even if the tutorial then does not start.
        /// </summary>
        void StartFUE()
        {
            FUESettings fueSettings = MonoSingleton<AssetBundlesLoader>.Instance.GetFUESettings(null, "FUESettings");
            FUEItem fueItem = fueSettings.GetFUE(LevelLoadController.LoadedLevelNum, LevelLoadController.Match3Type, string.Empty);
            if(fueItem != null && !fueSettings.disableFUE)
            {
                FUEController fueController = logic.IsTimerSession ? base.gameObject.AddComponent<TimeLevelFUEController>() : base.gameObject.AddComponent<FUEController>();
                FUEMechanic mechanic = fueItem.GetMechanic(LevelLoadController.Match3Type, string.Empty, LevelLoadController.LoadedLevelNum);
                string key = fueItem.key;
                if (mechanic && !String.IsNullOrEmpty(key)) {
                    fueController.StartTutor(key, mechanic);
                }
            }
        }

        /// <summary>
        /// Stopping play makes the shuffle and solution routines idle without stopping them, so
        /// ContinueSession can resume the same coroutines.
        /// </summary>
        public void PauseSession() {
            isPlaying = false;
            ControlAssistant.LockInput();
        }

        public void ContinueSession() {
            isPlaying = true;
            // The level logic is soft-restarted instead of being recreated, so the running
            // coroutines and EventCount carry on.
            logic.SoftRestart();
            MonoSingleton<FieldCamera>.Instance.ShowField();
            ControlAssistant.UnlockInput();
            MonoSingleton<HUDController>.Instance.HideAlice(true);
            MonoSingleton<HUDController>.Instance.HideAlice(false);
            MonoSingleton<HUDController>.Instance.HideInventory();
            MonoSingleton<HUDController>.Instance.ShowHUD();
        }

        /// <summary>
        /// Reset all chips state, calls immediately after level-fail/success.
        /// </summary>
        public void EndSession() {
            // Input is locked before the field is removed, so no swap can reach a field that is
            // being torn down.
            this.isPlaying = false;
            ControlAssistant.LockInput();
            FieldAssistant.main.RemoveField();
            SoftReset();
        }

        /// <summary>
        /// Each gate lists the counters that must be zero for that stage. Gravity may keep running
        /// once started (gravity &gt; 0). CanIFinish also needs processing to be zero.
        /// </summary>
        public bool CanIAnimate() {
            return (gravity == 0 && matching == 0);
        }

        public bool CanIMatch() {
            return animate == 0 && gravity == 0;
        }

        public bool CanISeachSolutions() {
            return animate == 0;
        }

        public bool CanIGravity() {
            return ((animate == 0 && matching == 0) || gravity > 0);
        }

        public bool CanISolveGravity() {
            return waiting == 0 && ((animate == 0 && matching == 0) || gravity > 0);
        }

        public bool CanIWait() {
            return (animate == 0 && matching == 0 && gravity == 0);
        }

        public bool CanIFinish() {
            return (animate == 0 && matching == 0 && gravity == 0 && processing == 0);
        }

        /// <summary>
        /// For every adjacent pair of cells, the pair is swapped in place, match analysis reads
        /// both cells, and the pair is swapped back. Moves are returned without changing the board,
        /// except where a missing slot ends an iteration between the two swaps.
        /// </summary>
        internal List<Move> FindMoves() {
            List<Move> _moves = new List<Move>();

            int width = FieldAssistant.fieldWidth;
            int height = FieldAssistant.fieldHeight;
            Move move;
            Solution solution;
            SlotForChip sfc;
            string chip1 = string.Empty;
            string chip2 = string.Empty;
            Field field = FieldAssistant.main.field;
            // хоризонтали
            for (int x = 0; x < width - 1; x++) {
                for (int y = 0; y < height; y++) {
                    if (!field.slots[x, y]) continue;
                    if (!field.slots[x + 1, y]) continue;
                    if (field.blocks[x, y] > 0) continue;
                    if (field.blocks[x + 1, y] > 0) continue;
                    // Two cells that hold the same chip value would not change anything when
                    // swapped, so the pair is skipped.
                    if (field.chips[x, y] == field.chips[x + 1, y]) continue;
                    if (field.wallsV[x, y]) continue;
                    if (field.lockchip[x, y] > 0) continue;
                    if (field.lockchip[x + 1, y] > 0) continue;
                    if (field.honey[x, y] > 0) continue;
                    if (field.honey[x + 1, y] > 0) continue;
                    if (field.snails[x, y] > 0) continue;
                    if (field.snails[x + 1, y] > 0) continue;

                    move = new Move();
                    move.fromX = x;
                    move.fromY = y;
                    move.toX = x + 1;
                    move.toY = y;
                    // First call swaps the two chips; if either chip is missing, swap-locked, or
                    // its slot is locked, nothing moves and the analysis below sees the board
                    // unchanged.
                    AnalizSwap(move);
                    Slot s1 = FieldAssistant.main.GetSlot(move.fromX, move.fromY);
                    if (!s1) {
                        Debug.LogError("[SessionAssistant.FindMoves] Cant find slot: [" + move.fromX + "," + move.fromY + "]" );
                        continue;
                    }
                    sfc = s1.GetComponent<SlotForChip>();
                    // Read after the swap, so chip1 is the chip now sitting in the from cell; an
                    // empty cell is reported as "Berry".
                    chip1 = sfc.chip != null ? sfc.chip.chipType : "Berry";
                    solution = sfc.MatchAnaliz();
                    if (solution != null) {
                        move.potencial += solution.potencial;
                        move.solution = solution;
                    }

                    Slot s2 = FieldAssistant.main.GetSlot(move.toX, move.toY);
                    if (!s2) {
                        Debug.LogError("[SessionAssistant.FindMoves] Cant find slot: [" + move.toX + "," + move.toY + "]");
                        continue;
                    }
                    sfc = s2.GetComponent<SlotForChip>();
                    solution = sfc.MatchAnaliz();
                    chip2 = sfc.chip != null ? sfc.chip.chipType : "Berry";
                    if (solution != null) {
                        // The stronger solution wins, and a second solution is taken when the
                        // first cell found none. Example: potentials 3 and 5 give solution from
                        // the second cell and potencial 8.
                        if (move.potencial < solution.potencial || move.solution == null) {
                            move.solution = solution;
                        }
                    }
                    if (solution != null) {
                        move.potencial += solution.potencial;
                    }

                    // Second call swaps the chips back, restoring the board before the next pair
                    // is tested.
                    AnalizSwap(move);

                    // A move is kept when the swap creates any match potential, or when neither
                    // cell reports "Berry"; callers that need a real match also drop moves whose
                    // solution is null.
                    if (move.potencial != 0 || (chip1 != "Berry" && chip2 != "Berry")) {
                        _moves.Add(move);
                    }
                }
            }
            
            // вертикали
            for (int x = 0; x < width; x++) {
                for (int y = 0; y < height - 1; y++) {
                    if (!field.slots[x, y]) continue;
                    if (!field.slots[x, y + 1]) continue;
                    if (field.blocks[x, y] > 0) continue;
                    if (field.blocks[x, y + 1] > 0) continue;
                    if (field.chips[x, y] == field.chips[x, y + 1]) continue;
                    if (field.wallsH[x, y]) continue;
                    if (field.lockchip[x, y] > 0) continue;
                    if (field.lockchip[x, y + 1] > 0) continue;
                    if (field.honey[x, y] > 0) continue;
                    if (field.honey[x, y + 1] > 0) continue;
                    if (field.snails[x, y] > 0) continue;
                    if (field.snails[x, y + 1] > 0) continue;
                    
                    move = new Move();
                    move.fromX = x;
                    move.fromY = y;
                    move.toX = x;
                    move.toY = y + 1;
                    AnalizSwap(move);
                    Slot s1 = FieldAssistant.main.GetSlot(move.fromX, move.fromY);
                    if (!s1) {
                        Debug.LogError("[SessionAssistant.FindMoves] Cant find slot: [" + move.fromX + "," + move.fromY + "]");
                        continue;
                    }
                    sfc = s1.GetComponent<SlotForChip>();
                    chip1 = sfc.chip != null ? sfc.chip.chipType : "Berry";
                    solution = sfc.MatchAnaliz();
                    if (solution != null) {
                        move.potencial += solution.potencial;
                        move.solution = solution;
                    }

                    Slot s2 = FieldAssistant.main.GetSlot(move.toX, move.toY);
                    if (!s2) {
                        Debug.LogError("[SessionAssistant.FindMoves] Cant find slot: [" + move.toX + "," + move.toY + "]");
                        continue;
                    }
                    sfc = s2.GetComponent<SlotForChip>();
                    solution = sfc.MatchAnaliz();
                    chip2 = sfc.chip != null ? sfc.chip.chipType : "Berry";
                    if (solution != null) {
                        if (move.potencial < solution.potencial || move.solution == null) {
                            move.solution = solution;
                        }
                    }
                    if (solution != null) {
                        move.potencial += solution.potencial;
                    }

                    AnalizSwap(move);

                    if (move.potencial != 0 || (chip1 != "Berry" && chip2 != "Berry")) {
                        _moves.Add(move);
                    }
                }
            }

            return _moves;
        }

        public bool AnySolutionsExist() {
            if (FindSolutions().Count > 0) {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Asks every chip slot whether it currently forms a match and returns only the non-null
        /// results; an empty list means the board is settled.
        /// </summary>
        List<Solution> FindSolutions() {
            List<Solution> solutions = new List<Solution>();
            Solution solution;
            List<SlotForChip> all = FieldAssistant.main.allSlotsForChip;
            int allCount = all.Count;
            for (int t = 0; t < allCount; t++) {
                solution = all[t].MatchAnaliz();
                if (solution != null) {
                    solutions.Add(solution);
                }
            }

            return solutions;
        }

        /// <summary>
        /// Swaps by reassigning chips to the other slot, so calling it twice on the same move
        /// restores the board; any early return leaves both cells untouched.
        /// </summary>
        private void AnalizSwap(Move move) {
            Slot s1 = FieldAssistant.main.GetSlot(move.fromX, move.fromY);
            Slot s2 = FieldAssistant.main.GetSlot(move.toX, move.toY);
            Chip c1 = s1.GetChip();
            Chip c2 = s2.GetChip();
            if (!c1 || !c2) {
                return;
            }
            if (c1.lockSwap || c2.lockSwap) {
                return;
            }
            if (s1.locked || s2.locked) {
                return;
            }

            s1.SetChip(c2);
            s2.SetChip(c1);
        }

        /// <summary>
        /// Counting EventCount here makes the hint and shuffle routines look at the board again
        /// after this match.
        /// </summary>
        public void MatchSolution(Solution solution) {
            SessionAssistant.EventCount++;
            int x = solution.x;
            int y = solution.y;
            Slot slot = FieldAssistant.main.GetSlot(x, y);
            Chip chip = slot.GetChip();
            int width = FieldAssistant.main.field.width;
            int height = FieldAssistant.main.field.height;
            int xCounter;
            int yCounter;

            // Shouldn't match if it has SnailBar, WindBody, WindGrass or LockChip
            if (!chip.IsMatcheble()) {
                return;
            }

            // needMove starts at -1, so the first chip with any movement id replaces it; later
            // chips win only with a strictly greater id, so ties keep the earlier one.
            int needMove = -1;
            int needMoveX = -1, needMoveY = -1;

            // СБОР ФИШЕК В СОВПАДЕНИИ
            Slot s;
            Chip c;

            // allChipsOnLine gathers every chip of the match. allChipsOnLineH2 gathers the
            // destroyable chips of the horizontal run. allChipsOnLineH gathers the destroyable
            // chips of the vertical run plus the centre.
            List<Chip> allChipsOnLine = new List<Chip>();
            List<Chip> allChipsOnLineH = new List<Chip>();
            List<Chip> allChipsOnLineH2 = new List<Chip>();
            if (solution.h) {
                // Each of the four walks stops at the first missing slot, empty slot, chip of
                // another id or non-matchable chip, so only one unbroken run in that direction is
                // collected.
                for (xCounter = x + 1; xCounter < width; xCounter++) {
                    s = FieldAssistant.main.GetSlot(xCounter, y);
                    if (!s) {
                        break; 
                    }
                    if (!s.GetChip()) {
                        break; 
                    }
                    c = s.GetChip();
                    if (c.id == chip.id) {
                        if (!c.IsMatcheble()) {
                            break;
                        }
                        if (c.movementID > needMove) {
                            needMove = c.movementID;
                            needMoveX = xCounter;
                            needMoveY = y;
                        }
                        allChipsOnLine.Add(c);
                        if (!c.lockDestroy && !s.locked) {
                            allChipsOnLineH2.Add(c);
                        }
                    } else {
                        break;
                    }
                }
            }

            if (solution.h) {
                for (xCounter = x - 1; xCounter >= 0; xCounter--) {
                    s = FieldAssistant.main.GetSlot(xCounter, y);
                    if (!s) {
                        break;
                    }
                    if (!s.GetChip()) {
                        break;
                    }
                    c = s.GetChip();
                    if (c.id == chip.id) {
                        if (!c.IsMatcheble()) {
                            break;
                        }
                        if (c.movementID > needMove) {
                            needMove = c.movementID;
                            needMoveX = xCounter;
                            needMoveY = y;
                        }
                        allChipsOnLine.Add(c);
                        if (!c.lockDestroy && !s.locked) {
                            allChipsOnLineH2.Add(c);
                        }
                    }
                    else {
                        break;
                    }
                }
            }

            if (solution.v) {
                for (yCounter = y + 1; yCounter < height; yCounter++) {
                    s = FieldAssistant.main.GetSlot(x, yCounter);
                    if (!s) {
                        break;
                    }
                    if (!s.GetChip()) {
                        break;
                    }
                    c = s.GetChip();
                    if (c.id == chip.id) {
                        if (!c.IsMatcheble()) {
                            break;
                        }
                        if (c.movementID > needMove) {
                            needMove = c.movementID;
                            needMoveX = x;
                            needMoveY = yCounter;
                        }
                        allChipsOnLine.Add(c);
                        if (!c.lockDestroy && !s.locked) {
                            allChipsOnLineH.Add(c);
                        }
                    }
                    else {
                        break;
                    }
                }
            }

            if (solution.v) {
                for (yCounter = y - 1; yCounter >= 0; yCounter--) {
                    s = FieldAssistant.main.GetSlot(x, yCounter);
                    if (!s) {
                        break;
                    }
                    if (!s.GetChip()) {
                        break;
                    }
                    c = s.GetChip();
                    if (c.id == chip.id) {
                        if (!c.IsMatcheble()) {
                            break;
                        }
                        if (c.movementID > needMove) {
                            needMove = c.movementID;
                            needMoveX = x;
                            needMoveY = yCounter;
                        }
                        allChipsOnLine.Add(c);
                        if (!c.lockDestroy && !s.locked) {
                            allChipsOnLineH.Add(c);
                        }
                    }
                    else {
                        break;
                    }
                }
            }

            // The centre chip goes in last, so it becomes the bomb position only when its movement
            // id beats every chip already found.
            if (chip.movementID > needMove) {
                needMove = chip.movementID;
                needMoveX = x;
                needMoveY = y;
            }
            allChipsOnLine.Add(chip);
            if (!chip.lockDestroy && !slot.locked) {
                allChipsOnLineH.Add(chip);
            }

            // Four or more chips form a bomb at the most recently moved chip. If that chip can't
            // be destroyed or its slot is locked, the first destroyable chip in the merged list is
            // used instead. The first argument is count minus four: 4 chips give 0, 5 chips give
            // 1.
            if (solution.count >= 4) {
                if (allChipsOnLineH.Count > 0 || allChipsOnLineH2.Count > 0) {
                    allChipsOnLineH.AddRange(allChipsOnLineH2);
                    Slot needMoveSlot = slot.x != needMoveX || slot.y != needMoveY ? FieldAssistant.main.GetSlot(needMoveX, needMoveY) : slot;
                    if (needMoveSlot.GetChip().lockDestroy || needMoveSlot.locked) {
                        needMoveX = allChipsOnLineH[0].parentSlot.slot.x;
                        needMoveY = allChipsOnLineH[0].parentSlot.slot.y;
                    }
                    if (canMatchBombs) {
                        AnimationAssistant.main.CollapseChipsToBomb(solution.count - 4, needMoveX, needMoveY, allChipsOnLineH, allChipsOnLine, solution);
                    }

                    // The method returns here whether or not canMatchBombs allowed the collapse,
                    // so the per-chip match loop below is not reached in this branch.
                    return;
                }
            }

            // Plain three-chip matches, and larger ones with no destroyable chip, process each
            // chip's slot with the same solution.
            foreach (Chip cli in allChipsOnLine) {
                if(cli.parentSlot)
                    cli.parentSlot.slot.ProcessMatch(true, true, solution);
                else
                {
                    Debug.LogError("No parentSlot in solution chip: " + cli.name);
                }
            }

        }

        /// <summary>
        /// Pre-increments, so the first id handed out after FullReset is 1 and ids only grow within
        /// a session.
        /// </summary>
        public int GetMovementID() {
            lastMovementId++;
            return lastMovementId;
        }

        #region Corutines

        /// <summary>
        /// Once per second-long wait built from the CanIWait gate and a one-second delay, this
        /// routine runs a non-forced Shuffle, but only when EventCount has grown since the last
        /// check and play is active. Yielding on the Shuffle coroutine keeps two shuffles from
        /// overlapping.
        /// </summary>
        IEnumerator ShuffleRoutine() {
            int shuffleOrder = 0;
            float delay = 1f;
            Utils.WaitWhile wait_1s = new Utils.WaitWhile(CanIWait, delay);

            while (true) {
                yield return wait_1s;
                if (SessionAssistant.EventCount > shuffleOrder && isPlaying) {
                    shuffleOrder = SessionAssistant.EventCount;
                    yield return StartCoroutine(Shuffle(false));
                }
            }
        }

        /// <summary>
        /// While playing, each pass resolves the highest-potential ready match, with the first one
        /// kept on ties. Passes do not yield while the solution count keeps changing. After five
        /// passes in a row with the same non-zero count, it yields a frame per pass. On the
        /// sixteenth such pass the routine ends for the rest of the session.
        /// </summary>
        IEnumerator FindingSolutionsRoutine() {
            int counter = 0;
            int solutionsCount = 0, prevSolutionsCount = 0;
            Utils.WaitWhile wait_searchSolutions = new Utils.WaitWhile(CanISeachSolutions, .1f);

            while (true) {
                if (isPlaying) {
                    List<Solution> solutions = FindSolutions();
                    solutionsCount = solutions.Count;

                    if (solutionsCount > 0) {
                        if (solutionsCount == prevSolutionsCount) {
                            counter++;
                            if (counter > 5) {
                                yield return 0;
                            }
                            if (counter > 15) {
                                yield break;
                            }
                        } else {
                            counter = 0;
                        }
                        prevSolutionsCount = solutionsCount;

                        Solution bestSolution = solutions[0];
                        foreach (Solution sol in solutions) {
                            if (sol.potencial > bestSolution.potencial) {
                                bestSolution = sol;
                            }
                        }
                        MatchSolution(bestSolution);
                    } else {
                        // No matches means the board is settled: the repeat tracking resets and
                        // the routine waits on the search gate before looking again.
                        prevSolutionsCount = 0;
                        yield return wait_searchSolutions;
                    }
                } else {
                    yield return 0;
                }
            }
        }

        /// <summary>
        /// After each wait built from the CanIWait gate and a five-second delay, a hint is shown
        /// only if EventCount has moved since the last hint. Example: with hintOrder 3 and
        /// EventCount 3, no hint appears until a match or shuffle raises it to 4.
        /// </summary>
        IEnumerator ShowingHintRoutine() {
            int hintOrder = 0;
            float delay = 5f;
            Utils.WaitWhile wait_5s = new Utils.WaitWhile(CanIWait, delay);
            while (true) {
                if (showHint) {
                    yield return wait_5s;
                    if (SessionAssistant.EventCount > hintOrder) {
                        hintOrder = SessionAssistant.EventCount;
                        ShowHint();
                    }
                } else {
                    yield return 0;
                }
            }
        }

        /// <summary>
        /// Leaves at once when a real move exists (unless forced), when any bomb is free to act, or
        /// when any rainbow can swap. Otherwise it pauses play, rearranges unlocked chips until a
        /// move exists and no ready match remains, then animates chips into place and resumes.
        /// </summary>
        IEnumerator Shuffle(bool f) {
            bool force = f;

            List<Move> moves = FindMoves();
            for (int t = moves.Count - 1; t >= 0; t--) {
                if (moves[t] == null || moves[t].solution == null) {
                    moves.RemoveAt(t);
                }
            }
            // Only moves with a solution count here; the pass above removed the rest.
            if (moves.Count > 0 && !force) {
                yield break;
            }

            int count = FieldAssistant.main.allBombs.Count;
            for (int i = 0; i < count; i++) {
                Bomb b = FieldAssistant.main.allBombs[i];
                if (b && b.GetChip().parentSlot && b.GetChip().parentSlot.slot &&
                    FieldAssistant.main.IsChipFree(b.GetChip().parentSlot.slot, false, false)) {
                    yield break;
                }
            }

            count = FieldAssistant.main.allRainbows.Count;
            for (int i = 0; i < count; i++) {
                Rainbow b = FieldAssistant.main.allRainbows[i];
                if (b && b.GetChip().parentSlot && b.GetChip().parentSlot.slot &&
                    FieldAssistant.main.IsRainbowCanSwap(b.GetChip().parentSlot.slot)) {
                    yield break;
                }
            }


            // Play stops so the solution routine doesn't resolve matches while chips are being
            // rearranged.
            this.isPlaying = false;

            MonoSingleton<HUDController>.Instance.ShowShufflePopup();

            yield return new WaitForSeconds(1f);
            
            AudioAssistant.Shot("Shuffle");

            List<Solution> solutions = FindSolutions();

            List<SlotForChip> availSlots = new List<SlotForChip>();

            List<SlotForChip> sfc = FieldAssistant.main.allSlotsForChip;
            int count2 = sfc.Count;

            // Only slots that FieldAssistant reports as unlocked take part in the rearrangement.
            for (int i = 0; i < count2; i++) {
                if (!FieldAssistant.main.IsSlotLocked(sfc[i].slot)) {
                    availSlots.Add(sfc[i]);
                }
            }

            // Caps the rearrangement at 50 passes before the level is reloaded instead.
            int counter = 50;

            // Repeats while forced on the first pass, while no move with a solution exists, or
            // while the board already holds a ready match, so the result needs a swap to score.
            while (f || (moves.Count == 0 || solutions.Count > 0)) {
                f = false;
                EventCount++;

                int rand = 0;
                count2 = availSlots.Count;
                // Each slot is paired with a random earlier index: two free chips swap, and a free
                // chip moves into an empty unlocked slot in either direction.
                for (int i = 0; i < count2; i++) {
                    rand = UnityEngine.Random.Range(0, i);
                    bool chips1Free = availSlots[i].chip && FieldAssistant.main.IsChipFree(availSlots[i].slot);
                    bool chips2Free = availSlots[rand].chip && FieldAssistant.main.IsChipFree(availSlots[rand].slot);
                    if (chips1Free && chips2Free) {
                        AnimationAssistant.main.SwapTwoItemNowForShuffle(availSlots[i].chip, availSlots[rand].chip);
                    } else if (chips1Free && availSlots[rand].chip == null && !FieldAssistant.main.IsSlotLocked(availSlots[rand].slot)) {
                        AnimationAssistant.main.MoveItemNowForShuffle(availSlots[i].chip, availSlots[rand]);
                    } else if (chips2Free && availSlots[i].chip == null && !FieldAssistant.main.IsSlotLocked(availSlots[i].slot))  {
                        AnimationAssistant.main.MoveItemNowForShuffle(availSlots[rand].chip, availSlots[i]);
                    }
                }
                // A frame passes before the board is analysed again after the chips were placed.
                yield return 0;
                moves = FindMoves();
                count = moves.Count;
                for (int t = count - 1; t >= 0; t--) {
                    if (moves[t] == null || moves[t].solution == null) {
                        moves.RemoveAt(t);
                    }
                }

                solutions = FindSolutions();

                yield return 0;

                // After 50 failed passes the level is reloaded, and the remaining moves and
                // collecting progress are carried over. The popup is hidden, play resumes, and the
                // final animation is skipped.
                if (--counter <= 0) {
                    int movesCount = MovesCount;
                    CollectLevelLogic.CollectingProgressData[] collecting = logic.Collecting;
                    LevelLoadController.LoadCurrLevel();
                    MonoSingleton<FieldCamera>.Instance.ShowField();
                    MovesCount = movesCount;
                    logic.Collecting = collecting;
                    MonoSingleton<HUDController>.Instance.HideShufflePopup();
                    isPlaying = true;
                    yield break;
                }
            }

            List<Chip> needMove = new List<Chip>();

            // Chips whose transform still differs from their slot's position were moved by the
            // shuffle; each chip's shuffled flag is cleared here.
            foreach (SlotForChip s in FieldAssistant.main.allSlotsForChip) {
                if (s.chip) {
                    s.chip.shuffled = false;
                    if (s.chip.transform.position != s.transform.position) {
                        needMove.Add(s.chip);
                    }
                }
            }

            foreach (Chip chip in needMove) {
                // Over half a second these chips tween to their new slot while fading out. Fade-in
                // starts at 0.3 s and idle at 0.5 s. Play resumes half a second after the popup
                // hides.
                chip.transform.DOMove(chip.parentSlot.transform.position, .5f, false).SetEase(Ease.InOutQuad);
                chip.PlayAnimation("FadeOut");
            }

            yield return new WaitForSeconds(.3f);

            foreach (Chip chip in needMove) {
                chip.PlayAnimation("FadeIn");
            }

            yield return new WaitForSeconds(.2f);

            foreach (Chip chip in needMove) {
                chip.PlayAnimation("Idle");
            }

            MonoSingleton<HUDController>.Instance.HideShufflePopup();

            yield return new WaitForSeconds(.5f);

            this.isPlaying = true;

        }

        #endregion

        /// <summary>
        /// Flashes a randomly chosen move rather than the one with the highest potential. The
        /// flashed chips are the ones already in line around the solution centre, plus any swap
        /// endpoint that is not itself the centre. Example: a horizontal solution at (3, 2) with
        /// negH 1 and posH 1 flashes (2, 2) and (4, 2).
        /// </summary>
        void ShowHint() {
            List<Move> moves = FindMoves();
            for (int t = moves.Count - 1; t >= 0; t--) {
                if (moves[t] == null || moves[t].solution == null) {
                    moves.RemoveAt(t);
                }
            }
            // With no move left there is nothing to flash. The log is written only when the board
            // also has no bombs or rainbows that could still be used.
            if (moves.Count == 0) {
                if (FieldAssistant.main.allBombs.Count == 0 && FieldAssistant.main.allRainbows.Count == 0) {
                    Debug.Log("[SessionAssistant.ShowHint] : moves.Count == 0");
                }
                return;
            }
            Move bestMove = moves[UnityEngine.Random.Range(0, moves.Count)];

            if (bestMove.solution == null) {
                Debug.Log("[SessionAssistant.ShowHint] : bestMove.solution == null");
                return;
            }

            int t2;
            if (bestMove.solution.h) {
                for (t2 = bestMove.solution.x - bestMove.solution.negH; t2 <= bestMove.solution.x + bestMove.solution.posH; t2++) {
                    if (t2 != bestMove.solution.x) {
                        // Each flash is tagged with the current EventCount.
                        FieldAssistant.main.GetSlot(t2, bestMove.solution.y).GetChip().Flashing(SessionAssistant.EventCount);
                    }
                }
            }
            if (bestMove.solution.v) {
                for (t2 = bestMove.solution.y - bestMove.solution.negV; t2 <= bestMove.solution.y + bestMove.solution.posV; t2++) {
                    if (t2 != bestMove.solution.y) {
                        FieldAssistant.main.GetSlot(bestMove.solution.x, t2).GetChip().Flashing(SessionAssistant.EventCount);
                    }
                }
            }

            if (bestMove.fromX != bestMove.solution.x || bestMove.fromY != bestMove.solution.y) {
                Chip a = FieldAssistant.main.GetSlot(bestMove.fromX, bestMove.fromY).GetChip();
                if (a) {
                    a.Flashing(SessionAssistant.EventCount);
                }
            }

            if (bestMove.toX != bestMove.solution.x || bestMove.toY != bestMove.solution.y) {
                Chip a = FieldAssistant.main.GetSlot(bestMove.toX, bestMove.toY).GetChip();
                if (a) {
                    a.Flashing(SessionAssistant.EventCount);
                }
            }
        }

        /// <summary>
        /// Only sets the flag; nothing in this class sets it back to true.
        /// </summary>
        public void DisableMatchingBombs() {
            canMatchBombs = false;
        }

	}
}
