/*
 * Drives an automatic player for match-3 levels: a coroutine repeatedly takes the candidate swaps
 * from SessionAssistant, adds its own bomb-activation and rainbow-swap moves, scores them, and
 * plays the one with the highest score. Scoring is additive. Each move starts with the potencial
 * it already carries, and each CalcMovesPotencialFor… pass adds a count of affected cells times a
 * Cost field, but only when that kind of object is on the board. Work must run before WorkRoutine
 * because it sets collectLogic, which the routine reads. Restart and NextLevel reload a level and
 * schedule Work again by name through Invoke. When a level completes, progress goes to LevelStat,
 * the session is reset, and the level is replayed up to Loops times, then followed by the next
 * level when AllLevels is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Match3Engine
{

    /// <summary>
    /// MonoBehaviour whose inspector fields set the per-level move budgets, the replay count, the
    /// pause between moves and the weight given to each kind of board object in move scoring.
    /// </summary>
    public class Bot : MonoBehaviour
    {

        /// <summary>
        /// Serializable so the LevelsLimits list can be edited in the inspector; each entry pairs a
        /// level number with the move budget the bot gets on it.
        /// </summary>
        [Serializable]
        public class LevelLimit
        {

            /// <summary>
            /// Compared with LevelLoadController.LoadedLevelNum when WorkRoutine picks a budget; if
            /// several entries share a number, List.Find returns the first.
            /// </summary>
            public int levelNum;
            /// <summary>
            /// Written into SessionAssistant.MovesCount at the start of a run and kept as
            /// currMovesLimit for the progress record.
            /// </summary>
            public int movesLimit;

        }

        /// <summary>
        /// Static reference set to the running bot each time Work starts a routine.
        /// </summary>
        private static Bot WorkingInstance;
        
        /// <summary>
        /// Levels with no entry here fall back to a budget of 200 moves in WorkRoutine.
        /// </summary>
        public List<LevelLimit> LevelsLimits;

        /// <summary>
        /// Number of replays after the first completion; with the default 1, a level is played
        /// twice before NextLevel is considered, because elapsed is pre-incremented and compared
        /// with &lt;=.
        /// </summary>
        public int Loops = 1;
        /// <summary>
        /// Passed together with CanIWait to Utils.WaitFor after every move, before the bot checks
        /// whether the level is complete.
        /// </summary>
        public float MovesDelay = 0.5f;
        /// <summary>
        /// When false, the bot stops after the last replay; when true, it moves on to
        /// LoadedLevelNum + 1 and resets the replay counter.
        /// </summary>
        public bool AllLevels = false;

        /// <summary>
        /// Weight per extra chip in matches longer than three, so a 5-chip match gets (5 - 3) * 3 =
        /// 6 before any other pass runs.
        /// </summary>
        public int BombCost = 3;
        public int ChipCost = 3;
        public int GrassCost = 3;
        public int JuiceCost = 3;
        /// <summary>
        /// Used by CalcMovesPotencialForUnlockJuices, which only scores powerup moves whose blast
        /// covers a locked juice slot.
        /// </summary>
        public int JuiceUnlockCost = 8;
        /// <summary>
        /// Passed as cost2 to CalcMovesPotencialForJuiceCollect and paid for each counted juice
        /// whose tested slot in the matched row or column is locked.
        /// </summary>
        public int ChipUnderJuiceUnlockCost = 8;
        public int BlockCost = 3;
        public int StoneCost = 3;
        public int HoneyCost = 3;
        /// <summary>
        /// WorkRoutine passes FruitboxCost - BlockCost, so with the defaults (3 - 3) the Fruitbox
        /// pass adds 0. A fruitbox slot already counted by the Block pass then totals FruitboxCost.
        /// </summary>
        public int FruitboxCost = 3;
        public int BottleCost = 3;
        public int IceCost = 3;
        public int JewelCost = 3;
        public int LizardFallCost = 3;
        public int LockCost = 3;

        /// <summary>
        /// Cached from SessionAssistant.logic in Work; WorkRoutine reads its Collecting array both
        /// for scoring and for the saved progress, so Work must run first.
        /// </summary>
        private CollectLevelLogic collectLogic;
        
        /// <summary>
        /// Completions of the current level so far; incremented on each completion and reset to 0
        /// only in NextLevel.
        /// </summary>
        private int elapsed = 0;
        /// <summary>
        /// Budget chosen at the start of the run, kept so moves used can be computed as
        /// currMovesLimit - SessionAssistant.MovesCount.
        /// </summary>
        private int currMovesLimit;
        

        /// <summary>
        /// Main bot loop. Each iteration gathers moves, scores them, performs the best one, waits,
        /// and checks for completion. It runs until SessionAssistant.MovesCount reaches zero, and
        /// stats are saved only on the completion branch.
        /// </summary>
        private IEnumerator WorkRoutine()
        {
            // Looks up a budget for the level that is loaded now; a null result means no
            // LevelLimit entry matches.
            LevelLimit limit = LevelsLimits.Find(x => x.levelNum == LevelLoadController.LoadedLevelNum);
            // Example: with an entry {levelNum 4, movesLimit 30} and level 4 loaded, the budget is
            // 30; with no entry it is 200.
            currMovesLimit = limit == null ? 200 : limit.movesLimit;

            SessionAssistant.MovesCount = currMovesLimit;
            // Overwrites the session's TimeLeft with 2000 when the run starts.
            SessionAssistant.logic.TimeLeft = 2000f;

            // Each performed move is expected to lower MovesCount; when it reaches zero the
            // routine ends without passing through the completion branch.
            while (SessionAssistant.MovesCount > 0)
            {
                // While the session is not in play, the routine only yields one frame and
                // re-checks, so no moves are computed or made during that time.
                if (!SessionAssistant.IsPlaying)
                {
                    yield return 0;
                    continue;
                }
                // Candidate swaps from the session. The passes below mutate each Move's potencial
                // in place, so the list is rebuilt on every iteration rather than reused.
                List<SessionAssistant.Move> moves = SessionAssistant.main.FindMoves();

                // Walks backwards so that RemoveAt does not shift entries that have yet to be
                // checked. Every later pass dereferences move.solution without a null check, which
                // is why these entries are dropped here.
                for (int i = moves.Count - 1; i >= 0; i--)
                {
                    if (moves[i] == null || moves[i].solution == null)
                        moves.RemoveAt(i);
                }

                // Read before any scoring so the bomb and rainbow candidate lists are built only
                // when such powerups exist.
                bool hasBombs = FieldAssistant.main.allBombs.Count > 0;
                bool hasRainbows = FieldAssistant.main.allRainbows.Count > 0;

                // This bonus runs before bomb and rainbow moves are appended, so those moves never
                // receive it and start from their blast size instead.
                if (moves.Count > 0)
                {
                    foreach (SessionAssistant.Move move in moves)
                    {
                        // Only matches longer than three get the bonus; a 3-chip match adds 0
                        // here.
                        if (move.solution.count > 3)
                        {
                            // Example: solution.count 4 with BombCost 3 adds 3; count 6 adds 9.
                            move.potencial += (move.solution.count - 3) * BombCost;
                        }
                    }
                }

                // Bomb moves come from FindBombMoves with potencial equal to the number of cells
                // they hit, and every pass below treats them as powerup moves.
                if (hasBombs)
                {
                    List<SessionAssistant.Move> explosions = FindBombMoves();
                    moves.AddRange(explosions);
                }
                // Rainbow swaps use the BombSolution shape too, with a slot list of every affected
                // cell, so the powerup branches of the scoring passes can read their cells.
                if (hasRainbows)
                {
                    List<SessionAssistant.Move> potencialRainbows = FindRainbowMoves();
                    moves.AddRange(potencialRainbows);
                }
               
                        // With no candidate at all, the bot cannot move and waits for the board to
                        // change before searching again.
                        if (moves.Count == 0)
                        {
                            Debug.Log("[Bot] : Moves.Count == 0 WAIT Suffle");
                            //return to shuffle
                            int last = SessionAssistant.EventCount;
                            float t = Time.time;
                            // Resumes once the session is playing and either EventCount has risen
                            // since 'last' or more than 2 seconds have passed since t, so the bot
                            // does not wait forever if no event is counted.
                            WaitUntil wait_shuffle = new WaitUntil(() => SessionAssistant.IsPlaying && (SessionAssistant.EventCount > last || Time.time - t > 2f));  
                            yield return wait_shuffle; 
                            // Extra 0.1 s pause after the wait, before the next search starts from
                            // scratch.
                            yield return new WaitForSeconds(0.1f);
                            continue;
                            
                        }

                        // One scoring pass per collect goal still unmet, weighted by how many more
                        // of that id are needed; goals already met add nothing.
                        foreach (CollectLevelLogic.CollectingProgressData progressData in collectLogic.Collecting)
                        {
                            // Example: need 10 and collected 7 passes 3, so no single move is
                            // credited with more than 3 of that id.
                            if (progressData.collected < progressData.need)
                                CalcMovesPotencialForChipsCollect(moves, progressData.id, progressData.need - progressData.collected, ChipCost);
                        }

                        // Photo scoring uses GrassCost as its weight.
                        if (FieldAssistant.main.HasCachedItems(typeof(Photo)))
                        {
                            CalcMovesPotencialForPhotoCollect(moves, GrassCost);
                        }

                        // Two juice passes: one for juices whose slot is not locked and one for
                        // juices whose slot is locked; both are limited to times when the board
                        // has juices.
                        if (FieldAssistant.main.allJuices.Count > 0)
                        {
                            // JuiceCost weights counted juices and ChipUnderJuiceUnlockCost
                            // weights the locked slots found while counting them.
                            CalcMovesPotencialForJuiceCollect(moves, JuiceCost, ChipUnderJuiceUnlockCost);
                            // Adds JuiceUnlockCost per locked juice slot inside a powerup's blast.
                            CalcMovesPotencialForUnlockJuices(moves, JuiceUnlockCost);
                        }

                        if (FieldAssistant.main.HasCachedItems(typeof(Block)))
                        {
                            // The predicate converts the block to UnityEngine.Object so the
                            // implicit bool check treats a missing or destroyed block as false.
                            CalcMovesPotencialForSimpleBlockDestroy(moves, s => s.GetBlock() as Object, BlockCost);
                        }
                        if (FieldAssistant.main.HasCachedItems(typeof(Stone)))
                        {
                            // Stone scoring in line matches counts only stones with level 1, while
                            // blasts count every stone.
                            CalcMovesPotencialForStoneDestroy(moves, StoneCost);
                        }
                        if (FieldAssistant.main.HasCachedItems(typeof(Fruitbox)))
                        {
                            // Runs after the Block pass with only the difference in cost, so that
                            // for each fruitbox slot the two passes together add FruitboxCost.
                            CalcMovesPotencialForSimpleBlockDestroy(moves, s => s.GetBlock() && s.GetBlock() is Fruitbox, FruitboxCost - BlockCost);
                        }
                        if (FieldAssistant.main.HasCachedItems(typeof(Bottle)))
                        {
                            // Same difference pattern as fruitboxes, using BottleCost - BlockCost.
                            CalcMovesPotencialForSimpleBlockDestroy(moves, s => s.GetBlock() && s.GetBlock() is Bottle, BottleCost - BlockCost);
                        }
                        if (FieldAssistant.main.HasCachedItems(typeof(Shell)))
                        {
                            // Ice scoring runs when Shell items are cached and counts chips whose
                            // shell field is set.
                            CalcMovesPotencialForIceDestroy(moves, IceCost);
                        }
                        if (FieldAssistant.main.HasCachedItems(typeof(Lock)))
                        {
                            // Lock scoring counts locks only on the matched cells themselves, not
                            // on their neighbours.
                            CalcMovesPotencialForLockDestroy(moves, LockCost);
                        }
                if (FieldAssistant.main.HasCachedItems(typeof(Ground)))
                        {
                            // Matches a chip with id 12 whose Ground component still has Jewels
                            // above zero; the same predicate is used for neighbours and blast
                            // cells.
                            Predicate<Slot> cond = s => s.GetChip() != null && s.GetChip().id == 12 && s.GetChip().GetComponent<Ground>().Jewels > 0;
                            // matchCond always returns false, so cells in the match do not count;
                            // only neighbours of the match and blasted cells do.
                            CalcMovesPotencialForBlockDestroy(moves, s => false, cond, cond, JewelCost);
                        }
                        if (FieldAssistant.main.HasCachedItems(typeof(Honey)))
                        {
                            Predicate<Slot> cond = s => s.GetHoney() != null;
                            // As with jewels, honey counts only on cells next to a match or inside
                            // a blast, never on the matched cells themselves.
                            CalcMovesPotencialForBlockDestroy(moves, s => false, cond, cond, HoneyCost);
                        }
                        if (FieldAssistant.main.HasCachedItems(typeof(Lizard)))
                        {
                            // Lizard scoring credits moves that clear cells below a lizard in the
                            // same column, judged by larger y.
                            CalcMovesPotencialForLizardFalling(moves, LizardFallCost);
                        }
                        
                        //find best move from potencial
                        SessionAssistant.Move bestMove = FindBestMove(moves);
                        // Only an in-place bomb activation has id -1 with identical from and to
                        // coordinates. Bomb-to-neighbour swaps and rainbow swaps have differing
                        // coordinates, so they take the swap branch below.
                        if (bestMove.powerup && bestMove.solution.id == -1 && bestMove.fromX == bestMove.toX && bestMove.fromY == bestMove.toY)
                        {
                            //if by main bomb :)
                            SessionAssistant.EventCount++;
                            // EventCount is raised before the bomb is triggered; the no-moves wait
                            // above uses this counter to detect that something happened.
                            FieldAssistant.main.GetSlot(bestMove.fromX, bestMove.fromY).GetChip().ActivatePowerup();
                        }
                        else
                        {
                            // Both coordinates come from the chosen move; the swap is handed to
                            // AnimationAssistant with Side.Null.
                            Slot fromSlot = FieldAssistant.main.GetSlot(bestMove.fromX, bestMove.fromY);
                            Slot toSlot = FieldAssistant.main.GetSlot(bestMove.toX, bestMove.toY);
                            AnimationAssistant.main.SwapTwoItem(fromSlot.GetChip(), toSlot.GetChip(),Side.Null);
                        }
                        

                        // Suspends this routine until the coroutine built by Utils.WaitFor from
                        // CanIWait and MovesDelay finishes, so board changes settle before
                        // completion is checked.
                        yield return StartCoroutine(Utils.WaitFor(SessionAssistant.main.CanIWait, MovesDelay));

                        // The progress record and reset happen only here. If moves run out first,
                        // the while loop ends and nothing is saved.
                        if (SessionAssistant.logic.IsComplete)
                        {
                            if (LevelStat.HasInstance)
                            {
                                // Example: with a budget of 30 and 12 moves left, moves is 18.
                                // collectData gets one entry per collect goal.
                                LevelStat.LevelProgress progress = new LevelStat.LevelProgress
                                {
                                    movesLimit = currMovesLimit,
                                    moves = currMovesLimit - SessionAssistant.MovesCount,
                                    collectData = new LevelStat.CollectProgress[collectLogic.Collecting.Length]
                                };
                                for (int i = 0; i < collectLogic.Collecting.Length; i++)
                                {
                                    progress.collectData[i] = new LevelStat.CollectProgress
                                    {
                                        id = collectLogic.Collecting[i].id,
                                        need = collectLogic.Collecting[i].need,
                                        collected = collectLogic.Collecting[i].collected
                                    };
                                }
                                // Progress is stored under the level number that is loaded now,
                                // then SaveCurrent is called.
                                LevelStat.Instance.AddDataForLevel(LevelLoadController.LoadedLevelNum, progress);
                                LevelStat.Instance.SaveCurrent();
                            }
                            // EndSession and FullReset run whether or not LevelStat exists.
                            SessionAssistant.main.EndSession();
                            SessionAssistant.FullReset();
                            // Pre-increment: with Loops 1, the first completion gives elapsed 1
                            // and a replay, and the second gives 2, which moves on to NextLevel or
                            // stops.
                            if (++elapsed <= Loops)
                                Invoke("Restart",0.1f);
                            else
                            {
                                // Without AllLevels nothing more is scheduled after the last
                                // replay.
                                if (AllLevels)
                                    Invoke("NextLevel",0.1f);
                            }

                        }

                // The loop keeps running after a completion while MovesCount stays above zero.
                continue;
        }
    }
        
        /// <summary>
        /// Invoked by name from WorkRoutine, so renaming it breaks that Invoke string. It reloads
        /// the same level, shows the field after 1 s and restarts the bot after 2 s.
        /// </summary>
        private void Restart()
        {
            LevelLoadController.LoadCurrLevel();
            // Calls ShowField by name on the camera after a 1-second delay.
            FieldCamera.Instance.Invoke("ShowField",1f);
            Invoke("Work",2f);
        }

        /// <summary>
        /// Invoked by name; loads LoadedLevelNum + 1, updates the HUD with the level number loaded
        /// now, and schedules Work 2 s later.
        /// </summary>
        private void NextLevel()
        {
            LevelLoadController.LoadLevel(LevelLoadController.LoadedLevelNum + 1);
            HUDController.Instance.SetLevelNum(LevelLoadController.LoadedLevelNum);
            // Resets the replay counter so the new level gets its own Loops replays.
            elapsed = 0;
            Invoke("Work",2f);
        }

        /// <summary>
        /// Entry point scheduled by Invoke("Work"). It must set collectLogic before the coroutine
        /// starts, because WorkRoutine reads collectLogic.Collecting.
        /// </summary>
        private void Work()
        {
            // Records this component as the static working instance.
            WorkingInstance = this;
            collectLogic = SessionAssistant.logic;
            // Turns on the logic object's __debugMode flag for every run the bot starts.
            collectLogic.__debugMode = true;
            StartCoroutine(WorkRoutine());

        }

        /// <summary>
        /// Linear scan for the highest potencial. It needs a non-empty list, because moves[0] is
        /// read first; WorkRoutine guarantees this by returning to the wait when the count is zero.
        /// </summary>
        private SessionAssistant.Move FindBestMove(List<SessionAssistant.Move> moves)
        {
            // Starting from the first entry means a list where every potencial is equal returns
            // that first move.
            SessionAssistant.Move best = moves[0];
            foreach (SessionAssistant.Move move in moves)
            {
                // Strict greater-than keeps the earliest of tied moves, so order matters: session
                // moves come first, then bomb moves, then rainbow moves.
                if (move.potencial > best.potencial)
                    best = move;
            }
            return best;
        }

        /// <summary>
        /// Chooses the collect scorer for one goal. Negative ids and id 8 are skipped, NUT_ID 6
        /// uses the neighbour-based nut scorer, and every other id uses the direct-match scorer.
        /// </summary>
        private void CalcMovesPotencialForChipsCollect(List<SessionAssistant.Move> moves, int id, int need, int cost = 2)
        {
            // Returning here leaves every move's potencial unchanged for this goal.
            if (id < 0 || id == 8)
            {
                return;
            }
            // Id 6 is the same value as NUT_ID in CalcMovesPotencialForNutCollect.
            if (id == 6)
                CalcMovesPotencialForNutCollect(moves, need, cost);
            else
                CalcMovesPotencialForBerryCollect(moves, id, need, cost);
        }

        /// <summary>
        /// Scores moves by how many chips of the goal id they would clear, capped at need. Each
        /// counted chip adds cost - 1, because the code adds potencial * cost - potencial.
        /// </summary>
        private void CalcMovesPotencialForBerryCollect(List<SessionAssistant.Move> moves, int id, int need, int cost = 2)
        {
            int potencial = 0;
            foreach (SessionAssistant.Move move in moves)
            {
                if (move.powerup)
                {
                    //bomb 
                    if (move.solution.id == -1)
                    {
                        // Powerup moves with id -1 count chips of the goal id among the blast
                        // slots.
                        Slot[] slots = ((SessionAssistant.BombSolution)move.solution).slots;
                        int count = 0;
                        foreach (Slot slot in slots)
                        { 
                            if (slot.GetChip() && slot.GetChip().id == id)
                                count++;
                        }

                        // Example: a blast covering 5 chips of the id with need 3 gives min 3 and
                        // adds 3*3 - 3 = 6 at cost 3.
                        potencial = Mathf.Min(need, count);
                        // The shared 'potencial' variable is reassigned before each use, so no
                        // value carries over between moves.
                        move.potencial += potencial * cost - potencial;
                        continue;
                    }
                    // A rainbow swap against the goal id carries solution.id equal to that id and
                    // count equal to the number of such chips, so it is scored by that count.
                    if (move.solution.id == id)
                    {
                        potencial = Mathf.Min(need, move.solution.count);
                        move.potencial += potencial * cost - potencial;
                        continue;
                    }
                }
                else if (move.solution.id == id)
                {
                    // A plain match of the goal colour counts its solution.count, still capped at
                    // need.
                    potencial = Mathf.Min(need, move.solution.count);
                    move.potencial += potencial * cost - potencial;
                }
            }
        }

        /// <summary>
        /// Scores moves for nut goals by counting distinct nut chips next to the cleared cells, not
        /// in them, and caps the count at need.
        /// </summary>
        private void CalcMovesPotencialForNutCollect(List<SessionAssistant.Move> moves,int need, int cost = 2)
        {
            List<Chip> potencialChips = new List<Chip>();
            int NUT_ID = 6;
            int potencial = 0;
            foreach (SessionAssistant.Move move in moves)
            {
                // The chip list is cleared for every move, so deduplication applies only within
                // one move.
                potencialChips.Clear();
                if (move.powerup)
                {
                    //bomb 
                    if (move.solution.id != -1 && move.solution.id != NUT_ID)
                    {
                        // This branch handles rainbow swaps whose id is neither -1 nor NUT_ID: it
                        // counts nuts beside every cell the rainbow clears. Bomb moves with id -1
                        // skip both branches and are scored by the line code below around
                        // solution.x and solution.y.
                        Slot[] slots = ((SessionAssistant.BombSolution)move.solution).slots;
                        foreach (Slot slot in slots)
                        {
                            AddChipsNear(potencialChips, slot.x, slot.y, NUT_ID);
                        }

                        potencial = Mathf.Min(need, potencialChips.Count);
                        // This branch adds the full cost per nut, not cost - 1.
                        move.potencial += potencial * cost;
                        continue;
                    }
                    if (move.solution.id == NUT_ID)
                    {
                        potencial = Mathf.Min(need, move.solution.count);
                        // A rainbow swapped against nuts clears the nuts directly, so it is scored
                        // like a plain match: cost - 1 per nut up to need.
                        move.potencial += potencial * cost - potencial;
                        continue;
                    }
                }
                // Checks the pivot cell for a nut as well as its four neighbours.
                AddChipIn(potencialChips,move.solution.x,move.solution.y,NUT_ID);
                // Example: a horizontal match at x 3..5, y 2 checks the neighbours of (3,2), (4,2)
                // and (5,2); a nut at (4,3) touching two of them is added once because
                // AddChipsNear skips chips already in the list.
                AddChipsNear(potencialChips, move.solution.x, move.solution.y, NUT_ID);
                // negH and posH are how far the match extends left and right of the pivot; the
                // pivot itself was handled above, so it is skipped in the loop.
                if (move.solution.h)
                {
                    for (int i = move.solution.x - move.solution.negH; i <= move.solution.x + move.solution.posH; i++)
                    {
                        if (i != move.solution.x)
                            AddChipsNear(potencialChips, i, move.solution.y, NUT_ID);
                    }
                }
                // Same walk for the vertical extent, from y - negV to y + posV.
                if (move.solution.v)
                {
                    for (int i = move.solution.y - move.solution.negV; i <= move.solution.y + move.solution.posV; i++)
                    {
                        if (i != move.solution.y)
                            AddChipsNear(potencialChips, move.solution.x,i, NUT_ID);
                    }
                }
                // Example: 4 distinct nuts found with need 2 adds 2 * cost.
                potencial = Mathf.Min(need, potencialChips.Count);
                move.potencial += potencial * cost;
            }
        }

        /// <summary>
        /// Scores moves by juices that sit in an unlocked slot in the same column as a cleared cell
        /// at larger y. Each counted juice adds cost, and each counted juice whose tested slot is
        /// locked adds cost2 on top.
        /// </summary>
        private void CalcMovesPotencialForJuiceCollect(List<SessionAssistant.Move> moves, int cost = 1, int cost2 = 1)
        {
            // Only juices whose slot exists and is not locked go into juiceSlots; locked ones are
            // handled by CalcMovesPotencialForUnlockJuices.
            List<Juice> allJuice = FieldAssistant.main.allJuices;
            List<Slot> juiceSlots = new List<Slot>();
            
            foreach (Juice juice in allJuice)
            {
                Slot parentSlot = juice.GetChip().parentSlot.slot;
                if (parentSlot && !FieldAssistant.main.IsSlotLocked(parentSlot))
                {
                    juiceSlots.Add(parentSlot);
                }
            }
            // 'potencial' and 'potencial2' are reset for every move.
            foreach (SessionAssistant.Move move in moves)
            {
                int potencial = 0;
                int potencial2 = 0;
                
                if (move.powerup)
                {
                    // For powerups, each blast cell adds at most 1 however many juices stand in
                    // its column above it, because Exists only reports whether one exists.
                    Slot[] slots = ((SessionAssistant.BombSolution) move.solution).slots;
                    foreach (var slot in slots)
                    {
                        // Example: a blast cell (2,1) with a juice at (2,4) counts; a juice at
                        // (3,4) does not, because x differs.
                        if (juiceSlots.Exists(j => j.x == slot.x && j.y > slot.y))
                            potencial++;
                    }
                    move.potencial += potencial * cost;
                    continue;
                }
                
                // For line matches the checks run per juice slot, so one juice can be counted by
                // the horizontal, vertical and pivot checks in the same move.
                foreach (Slot s in juiceSlots)
                {
                    if (move.solution.h)
                    {
                        int from = move.solution.x - move.solution.negH,
                            to = move.solution.x + move.solution.posH;
                        
                        // The horizontal check takes columns within the match except the pivot
                        // column, which the pivot check below covers, and requires the juice to be
                        // at larger y than the match row.
                        if (s.x >= from && s.x <= to && s.x != move.solution.x && s.y > move.solution.y)
                        {
                            potencial++;
                            // The slot tested for the lock is the one in the juice's column on the
                            // match row; a locked one adds cost2.
                            Slot slot = FieldAssistant.main.GetSlot(s.x, move.solution.y);
                            if (slot && FieldAssistant.main.IsSlotLocked(slot))
                                potencial2++;
                        }
                    }
                    // Vertical matches look only at juices in the pivot column.
                    if (move.solution.v)
                    {
                        if (s.x == move.solution.x)
                        {
                            for (int i = move.solution.y - move.solution.negV; i <= move.solution.y + move.solution.posV; i++)
                            {
                                // Each matched row below the juice, excluding the pivot row, adds
                                // 1, so a juice above a 3-long vertical match with the pivot at
                                // the bottom is counted twice here.
                                if (i != move.solution.y && s.y > i)
                                {
                                    potencial++;
                                    // The lock test here uses the pivot row (move.solution.y), not
                                    // the loop row i.
                                    Slot slot = FieldAssistant.main.GetSlot(s.x, move.solution.y);
                                    if (slot && FieldAssistant.main.IsSlotLocked(slot))
                                        potencial2++;
                                }
                            }
                        }
                    }
                    // Every line move, horizontal or vertical, also counts juices above the pivot
                    // cell.
                    if (s.x == move.solution.x && s.y > move.solution.y)
                    {
                        potencial++;
                        Slot slot = FieldAssistant.main.GetSlot(move.solution.x, move.solution.y);
                        if (slot && FieldAssistant.main.IsSlotLocked(slot))
                            potencial2++;
                    }
                }
                    
                // Example: 2 juices counted and 1 locked slot found with cost 3 and cost2 8 adds
                // 2*3 + 1*8 = 14.
                move.potencial += potencial * cost + potencial2 * cost2;
            }
        }
        
        /// <summary>
        /// Scores only powerup moves: each blast cell that is a locked juice slot adds cost.
        /// Non-powerup moves pass through with nothing added.
        /// </summary>
        private void CalcMovesPotencialForUnlockJuices(List<SessionAssistant.Move> moves, int cost = 1)
        {
            List<Juice> allJuice = FieldAssistant.main.allJuices;
            List<Slot> juiceSlots = new List<Slot>();
            
            foreach (Juice juice in allJuice)
            {
                Slot parentSlot = juice.GetChip().parentSlot.slot;
                // The opposite filter to CalcMovesPotencialForJuiceCollect: only juices whose slot
                // is locked are kept.
                if (parentSlot && FieldAssistant.main.IsSlotLocked(parentSlot))
                {
                    juiceSlots.Add(parentSlot);
                }
            }
            foreach (SessionAssistant.Move move in moves)
            {
                int potencial = 0;
                
                if (move.powerup)
                {
                    Slot[] slots = ((SessionAssistant.BombSolution) move.solution).slots;
                    foreach (var slot in slots)
                    {
                        // List.Contains matches the same Slot objects that the blast lists hold.
                        if (juiceSlots.Contains(slot))
                            potencial++;
                    }
                    // The continue is the last statement in the loop, so it only ends this
                    // iteration.
                    move.potencial += potencial * cost;
                    continue;
                }
            }
        }

        /// <summary>
        /// Scores moves by lizards at larger y in the same column as a cleared cell. For powerups
        /// every blast cell is tried; for line matches, every matched cell except the pivot is
        /// tried.
        /// </summary>
        private void CalcMovesPotencialForLizardFalling(List<SessionAssistant.Move> moves, int cost = 1)
        {
            List<MonoBehaviour> allLizards = FieldAssistant.main.GetCachedItems(typeof(Lizard));
            List<Slot> lizardsSlots = new List<Slot>();
            
            foreach (Lizard lizard in allLizards)
            {
                // Lizards whose chip has no parent slot are skipped, so the .slot access below is
                // not reached for them.
                if(lizard.GetChip().parentSlot == null) continue;
                
                Slot parentSlot = lizard.GetChip().parentSlot.slot;
                if (parentSlot)
                {
                    lizardsSlots.Add(parentSlot);
                }
            }
            // The pivot cell is not checked in the line branches of this pass, so a lizard above
            // only the pivot adds nothing.
            foreach (SessionAssistant.Move move in moves)
            {
                int potencial = 0;
                
                if (move.powerup)
                {
                    Slot[] slots = ((SessionAssistant.BombSolution)move.solution).slots;
                    foreach (Slot explSlot in slots)
                    {
                        // Counts at most 1 per blast cell, however many lizards are above it.
                        if (lizardsSlots.Exists(ls => ls.x == explSlot.x && ls.y > explSlot.y))
                        {
                            potencial++;
                        }
                    }
                    move.potencial += potencial * cost;
                    continue;
                }

                // Example: a horizontal match x 1..3, y 0 with the pivot at 2 checks columns 1 and
                // 3 for a lizard at y > 0.
                if (move.solution.h)
                {
                    for (int i = move.solution.x - move.solution.negH; i <= move.solution.x+move.solution.posH; i++)
                    {
                        if(i != move.solution.x && lizardsSlots.Exists(ls => ls.x == i && ls.y > move.solution.y))
                        {
                            potencial++;
                        }
                    }
                }

                // Vertical matches test the pivot column against each matched row except the pivot
                // row, so one lizard can be counted once per such row.
                if (move.solution.v)
                {
                    for (int i = move.solution.y - move.solution.negV; i <= move.solution.y+move.solution.posV; i++)
                    {
                        if(i != move.solution.y && lizardsSlots.Exists(ls=>ls.x == move.solution.x && ls.y > i))
                        {
                            potencial++;
                        }
                    }
                }
                
                move.potencial += potencial * cost;
            }
        }

        /// <summary>
        /// Scores moves by cleared cells that have jelly and a positive photo value, adding cost
        /// per such cell.
        /// </summary>
        private void CalcMovesPotencialForPhotoCollect(List<SessionAssistant.Move> moves, int cost = 1)
        {
            foreach (SessionAssistant.Move move in moves)
            {
                int potencial = 0;
                
                if (move.powerup)
                {
                    Slot[] slots = ((SessionAssistant.BombSolution)move.solution).slots;
                    foreach (Slot bombSlot in slots)
                    {
                        // Both conditions are needed: GetJelly must return something and
                        // IsPhotoInSlot must be true.
                        if (bombSlot.GetJelly() && IsPhotoInSlot(bombSlot.x, bombSlot.y))
                        {
                            potencial++;
                        }
                    }
                    move.potencial += potencial * cost;
                    continue;
                }
                
                // The pivot cell is checked first, then the other matched cells; neighbours of the
                // match are not checked in this pass.
                Slot slot = FieldAssistant.main.GetSlot(move.solution.x, move.solution.y);
                if (slot && slot.GetJelly() && IsPhotoInSlot(slot.x, slot.y))
                {
                    potencial++;
                }
                if (move.solution.h)
                {
                    for (int i = move.solution.x - move.solution.negH; i <= move.solution.x + move.solution.posH; i++)
                    {
                        if (i != move.solution.x)
                        {
                            slot = FieldAssistant.main.GetSlot(i, move.solution.y);
                            if (slot && slot.GetJelly() && IsPhotoInSlot(slot.x, slot.y))
                            {
                                potencial++;
                            }
                        }
                    }
                }
                if (move.solution.v)
                {
                    for (int i = move.solution.y - move.solution.negV; i <= move.solution.y + move.solution.posV; i++)
                    {
                        if (i != move.solution.y)
                        {
                            slot = FieldAssistant.main.GetSlot(move.solution.x, i);
                            if (slot && slot.GetJelly() && IsPhotoInSlot(slot.x, slot.y))
                            {
                                potencial++;
                            }
                        }
                    }
                }
                move.potencial += potencial * cost;
            }
        }

        /// <summary>
        /// Shared scorer for block-like obstacles. Powerups count blast cells that satisfy cond;
        /// line matches count cond on the matched cells, the cells beside them, and the cell just
        /// past each end of the run.
        /// </summary>
        private void CalcMovesPotencialForSimpleBlockDestroy(List<SessionAssistant.Move> moves, Predicate<Slot> cond = null,int cost = 1)
        {
            // With no predicate given, any slot whose GetBlock result passes the Unity bool check
            // counts.
            if (cond == null)
                cond = s => s.GetBlock() as Object;
            
            foreach (SessionAssistant.Move move in moves)
            {
                int potencial = 0;
                if (move.powerup)
                {
                    Slot[] slots = ((SessionAssistant.BombSolution)move.solution).slots;
                    foreach (Slot slot in slots)
                    {
                        if (cond(slot))
                        {
                            potencial++;
                        }
                    }
                    move.potencial += potencial * cost;
                    continue;
                }

                // The '(s && ...)' guards skip GetSlot results that fail the Unity bool check,
                // such as coordinates with no slot.
                Slot s = FieldAssistant.main.GetSlot(move.solution.x,move.solution.y);
                if (s && cond(s))
                    potencial++;
                // For each non-pivot cell in a horizontal run, the cell itself and the cells at y
                // + 1 and y - 1 are checked.
                if (move.solution.h)
                {
                    for (int i = move.solution.x - move.solution.negH; i <= move.solution.x + move.solution.posH; i++)
                    {
                        if (i != move.solution.x)
                        {
                            s = FieldAssistant.main.GetSlot(i, move.solution.y);
                            if (s && cond(s))
                                potencial++;
                            // The pivot's own y + 1 and y - 1 cells are not checked in this loop;
                            // the vertical end checks below cover them when negV and posV are 0.
                            s = FieldAssistant.main.GetSlot(i, move.solution.y + 1);
                            if (s && cond(s))
                                potencial++;
                            s = FieldAssistant.main.GetSlot(i, move.solution.y - 1);
                            if (s && cond(s))
                                potencial++;
                        }
                    }
                }

                // These two end cells are checked even for a purely vertical match. Example: with
                // negH 0 and posH 0 they are the pivot's left and right neighbours, (x-1, y) and
                // (x+1, y).
                s = FieldAssistant.main.GetSlot(move.solution.x - move.solution.negH-1,move.solution.y);
                if (s && cond(s))
                    potencial++;
                s = FieldAssistant.main.GetSlot(move.solution.x + move.solution.posH+1,move.solution.y);
                if (s && cond(s))
                    potencial++;
                
                // Mirrors the horizontal walk with x ± 1 neighbours. A cell such as (x+1, y+1) can
                // be reached from both walks in a cross-shaped match and is then counted twice.
                if (move.solution.v)
                {
                    for (int i = move.solution.y - move.solution.negV; i <= move.solution.y + move.solution.posV; i++)
                    {
                        if (i != move.solution.y)
                        {
                            s = FieldAssistant.main.GetSlot(move.solution.x, i);
                            if (s && cond(s))
                                potencial++;
                            s = FieldAssistant.main.GetSlot(move.solution.x + 1, i);
                            if (s && cond(s))
                                potencial++;
                            s = FieldAssistant.main.GetSlot(move.solution.x - 1, i);
                            if (s && cond(s))
                                potencial++;
                        }
                    }
                }
                
                // Example: a horizontal match at y 5 with negV 0 and posV 0 checks (x, 4) and (x,
                // 6), the cells directly beside the pivot.
                s = FieldAssistant.main.GetSlot(move.solution.x,move.solution.y - move.solution.negV - 1);
                if (s && cond(s))
                    potencial++;
                s = FieldAssistant.main.GetSlot(move.solution.x,move.solution.y + move.solution.posV + 1);
                if (s && cond(s))
                    potencial++;
                
                // Each counted cell adds cost, which can be zero or negative when WorkRoutine
                // passes a cost difference such as FruitboxCost - BlockCost.
                move.potencial += potencial * cost;
            }
        }

        /// <summary>
        /// Same cell pattern as CalcMovesPotencialForSimpleBlockDestroy, but line matches count
        /// only stones with level 1 while blasts count stones of any level.
        /// </summary>
        private void CalcMovesPotencialForStoneDestroy(List<SessionAssistant.Move> moves,  int cost = 1)
        {
            // The 'is Stone' test runs before the cast, so the cast only happens on a Stone block.
            Predicate<Slot> cond = s => s.GetBlock() && s.GetBlock() is Stone && (s.GetBlock() as Stone).level == 1;

            foreach (SessionAssistant.Move move in moves)
            {
                int potencial = 0;
                if (move.powerup)
                {
                    Slot[] slots = ((SessionAssistant.BombSolution)move.solution).slots;
                    foreach (Slot slot in slots)
                    {
                        // The blast test ignores level, so a blast over a level-2 stone still adds
                        // cost.
                        if (slot.GetBlock() && slot.GetBlock() is Stone)
                        {
                            potencial++;
                        }
                    }
                    move.potencial += potencial * cost;
                    continue;
                }

                // From here on, the geometry is the same as in the simple block scorer, using the
                // level-1 predicate.
                Slot s = FieldAssistant.main.GetSlot(move.solution.x,move.solution.y);
                if (s && cond(s))
                    potencial++;
                if (move.solution.h)
                {
                    for (int i = move.solution.x - move.solution.negH; i <= move.solution.x + move.solution.posH; i++)
                    {
                        if (i != move.solution.x)
                        {
                            s = FieldAssistant.main.GetSlot(i, move.solution.y);
                            if (s && cond(s))
                                potencial++;
                            s = FieldAssistant.main.GetSlot(i, move.solution.y + 1);
                            if (s && cond(s))
                                potencial++;
                            s = FieldAssistant.main.GetSlot(i, move.solution.y - 1);
                            if (s && cond(s))
                                potencial++;
                        }
                    }
                }
                
                s = FieldAssistant.main.GetSlot(move.solution.x - move.solution.negH-1,move.solution.y);
                if (s && cond(s))
                    potencial++;
                s = FieldAssistant.main.GetSlot(move.solution.x + move.solution.posH+1,move.solution.y);
                if (s && cond(s))
                    potencial++;
                
                if (move.solution.v)
                {
                    for (int i = move.solution.y - move.solution.negV; i <= move.solution.y + move.solution.posV; i++)
                    {
                        if (i != move.solution.y)
                        {
                            s = FieldAssistant.main.GetSlot(move.solution.x, i);
                            if (s && cond(s))
                                potencial++;
                            s = FieldAssistant.main.GetSlot(move.solution.x + 1, i);
                            if (s && cond(s))
                                potencial++;
                            s = FieldAssistant.main.GetSlot(move.solution.x - 1, i);
                            if (s && cond(s))
                                potencial++;
                        }
                    }
                }
                
                s = FieldAssistant.main.GetSlot(move.solution.x,move.solution.y - move.solution.negV - 1);
                if (s && cond(s))
                    potencial++;
                s = FieldAssistant.main.GetSlot(move.solution.x,move.solution.y + move.solution.posV + 1);
                if (s && cond(s))
                    potencial++;
                
                move.potencial += potencial * cost;
            }
        }

        /// <summary>
        /// General form of the block scorer. matchCond tests cells in the run, nearMatchCond tests
        /// cells beside or beyond it, and explodeCond tests blast cells.
        /// </summary>
        private void CalcMovesPotencialForBlockDestroy(List<SessionAssistant.Move> moves, Predicate<Slot> matchCond, Predicate<Slot> nearMatchCond, Predicate<Slot> explodeCond = null, int cost = 1)
        {

            foreach (SessionAssistant.Move move in moves)
            {
                int potencial = 0;
                // When explodeCond is null, powerup moves are not scored by blast; they fall
                // through to the line checks around solution.x and solution.y.
                if (move.powerup && explodeCond != null)
                {
                    Slot[] slots = ((SessionAssistant.BombSolution)move.solution).slots;
                    foreach (Slot slot in slots)
                    {
                        if (explodeCond(slot))
                        {
                            potencial++;
                        }
                    }
                    move.potencial += potencial * cost;
                    continue;
                }

                // The pivot and run cells use matchCond; every neighbour and end cell uses
                // nearMatchCond.
                Slot s = FieldAssistant.main.GetSlot(move.solution.x,move.solution.y);
                if (s && matchCond(s))
                    potencial++;
                if (move.solution.h)
                {
                    for (int i = move.solution.x - move.solution.negH; i <= move.solution.x + move.solution.posH; i++)
                    {
                        if (i != move.solution.x)
                        {
                            s = FieldAssistant.main.GetSlot(i, move.solution.y);
                            if (s && matchCond(s))
                                potencial++;
                            // Cells above and below each non-pivot run cell count as near the
                            // match.
                            s = FieldAssistant.main.GetSlot(i, move.solution.y + 1);
                            if (s && nearMatchCond(s))
                                potencial++;
                            s = FieldAssistant.main.GetSlot(i, move.solution.y - 1);
                            if (s && nearMatchCond(s))
                                potencial++;
                        }
                    }
                }
                
                // The end cells are tested whether or not the move is horizontal, as in the simple
                // scorer.
                s = FieldAssistant.main.GetSlot(move.solution.x - move.solution.negH-1,move.solution.y);
                if (s && nearMatchCond(s))
                    potencial++;
                s = FieldAssistant.main.GetSlot(move.solution.x + move.solution.posH+1,move.solution.y);
                if (s && nearMatchCond(s))
                    potencial++;
                
                if (move.solution.v)
                {
                    for (int i = move.solution.y - move.solution.negV; i <= move.solution.y + move.solution.posV; i++)
                    {
                        if (i != move.solution.y)
                        {
                            s = FieldAssistant.main.GetSlot(move.solution.x, i);
                            if (s && matchCond(s))
                                potencial++;
                            s = FieldAssistant.main.GetSlot(move.solution.x + 1, i);
                            if (s && nearMatchCond(s))
                                potencial++;
                            s = FieldAssistant.main.GetSlot(move.solution.x - 1, i);
                            if (s && nearMatchCond(s))
                                potencial++;
                        }
                    }
                }
                
                s = FieldAssistant.main.GetSlot(move.solution.x,move.solution.y - move.solution.negV - 1);
                if (s && nearMatchCond(s))
                    potencial++;
                s = FieldAssistant.main.GetSlot(move.solution.x,move.solution.y + move.solution.posV + 1);
                if (s && nearMatchCond(s))
                    potencial++;
                
                move.potencial += potencial * cost;
            }
        }

        /// <summary>
        /// Same cell pattern as the simple block scorer, with a set shell field on the cell's chip
        /// as the condition.
        /// </summary>
        private void CalcMovesPotencialForIceDestroy(List<SessionAssistant.Move> moves, int cost = 1)
        {

            foreach (SessionAssistant.Move move in moves)
            {
                int potencial = 0;
                if (move.powerup)
                {
                    Slot[] slots = ((SessionAssistant.BombSolution)move.solution).slots;
                    foreach (Slot slot in slots)
                    {
                        // GetChip is checked first, so empty cells are skipped before shell is
                        // read.
                        if (slot.GetChip() && slot.GetChip().shell != null)
                        {
                            potencial++;
                        }
                    }
                    move.potencial += potencial * cost;
                    continue;
                }

                // Pivot, run cells, the cells beside the run and the run ends are each tested in
                // turn below.
                Slot s = FieldAssistant.main.GetSlot(move.solution.x,move.solution.y);
                if (s && s.GetChip() && s.GetChip().shell != null)
                    potencial++;
                if (move.solution.h)
                {
                    for (int i = move.solution.x - move.solution.negH; i <= move.solution.x + move.solution.posH; i++)
                    {
                        if (i != move.solution.x)
                        {
                            s = FieldAssistant.main.GetSlot(i, move.solution.y);
                            if (s && s.GetChip() && s.GetChip().shell != null)
                                potencial++;
                            s = FieldAssistant.main.GetSlot(i, move.solution.y + 1);
                            if (s && s.GetChip() && s.GetChip().shell != null)
                                potencial++;
                            s = FieldAssistant.main.GetSlot(i, move.solution.y - 1);
                            if (s && s.GetChip() && s.GetChip().shell != null)
                                potencial++;
                        }
                    }
                }
                
                s = FieldAssistant.main.GetSlot(move.solution.x - move.solution.negH-1,move.solution.y);
                if (s && s.GetChip() && s.GetChip().shell != null)
                    potencial++;
                s = FieldAssistant.main.GetSlot(move.solution.x + move.solution.posH+1,move.solution.y);
                if (s && s.GetChip() && s.GetChip().shell != null)
                    potencial++;
                
                if (move.solution.v)
                {
                    for (int i = move.solution.y - move.solution.negV; i <= move.solution.y + move.solution.posV; i++)
                    {
                        if (i != move.solution.y)
                        {
                            s = FieldAssistant.main.GetSlot(move.solution.x, i);
                            if (s && s.GetChip() && s.GetChip().shell != null)
                                potencial++;
                            s = FieldAssistant.main.GetSlot(move.solution.x + 1, i);
                            if (s && s.GetChip() && s.GetChip().shell != null)
                                potencial++;
                            s = FieldAssistant.main.GetSlot(move.solution.x - 1, i);
                            if (s && s.GetChip() && s.GetChip().shell != null)
                                potencial++;
                        }
                    }
                }
                
                s = FieldAssistant.main.GetSlot(move.solution.x,move.solution.y - move.solution.negV - 1);
                if (s && s.GetChip() && s.GetChip().shell != null)
                    potencial++;
                s = FieldAssistant.main.GetSlot(move.solution.x,move.solution.y + move.solution.posV + 1);
                if (s && s.GetChip() && s.GetChip().shell != null)
                    potencial++;
                move.potencial += potencial * cost;
            }
        }
        
        /// <summary>
        /// Counts locked cells among the pivot and the matched cells only; for powerups, among the
        /// blast cells. Neighbours are not considered.
        /// </summary>
        private void CalcMovesPotencialForLockDestroy(List<SessionAssistant.Move> moves, int cost = 1)
        {

            foreach (SessionAssistant.Move move in moves)
            {
                int potencial = 0;
                if (move.powerup)
                {
                    Slot[] slots = ((SessionAssistant.BombSolution)move.solution).slots;
                    foreach (Slot slot in slots)
                    {
                        if (slot.GetLock())
                        {
                            potencial++;
                        }
                    }
                    move.potencial += potencial * cost;
                    continue;
                }

                // A lock on the pivot counts even when the move is neither horizontal nor
                // vertical.
                Slot s = FieldAssistant.main.GetSlot(move.solution.x,move.solution.y);
                if (s && s.GetLock())
                    potencial++;
                if (move.solution.h)
                {
                    for (int i = move.solution.x - move.solution.negH; i <= move.solution.x + move.solution.posH; i++)
                    {
                        if (i != move.solution.x)
                        {
                            s = FieldAssistant.main.GetSlot(i, move.solution.y);
                            if (s && s.GetLock())
                                potencial++;
                        }
                    }
                }
                
                if (move.solution.v)
                {
                    for (int i = move.solution.y - move.solution.negV; i <= move.solution.y + move.solution.posV; i++)
                    {
                        if (i != move.solution.y)
                        {
                            s = FieldAssistant.main.GetSlot(move.solution.x, i);
                            if (s && s.GetLock())
                                potencial++;
                        }
                    }
                }
                move.potencial += potencial * cost;
            }
        }

        /// <summary>
        /// Builds powerup moves for bombs in two passes. First, every bomb in an unlocked slot can
        /// be fired where it stands. Then every bomb can be swapped into a neighbouring cell that
        /// allows it. Each move's potencial and count start as the number of distinct cells in its
        /// blast.
        /// </summary>
        private List<SessionAssistant.Move> FindBombMoves()
        {
            List<SessionAssistant.Move> result = new List<SessionAssistant.Move>();
            List<Bomb> bombs = FieldAssistant.main.allBombs;
            
            // First pass: in-place activation moves, later recognised in WorkRoutine by id -1 and
            // identical from and to coordinates.
            foreach (Bomb bomb in bombs)
            {
                Slot slot = bomb.GetChip().parentSlot.slot;
                // Bombs in locked slots get no move from either pass.
                if(FieldAssistant.main.IsSlotLocked(slot)) continue;
                // The blast shape comes from Bomb.explosionMap indexed by this bomb's Radius,
                // centred on the bomb's slot.
                List<Slot> slots = FieldAssistant.main.GetSlotsForMap(slot.x, slot.y, Bomb.explosionMap[bomb.Radius]);
                // The loop runs backwards from the original end; cells appended inside it lie past
                // index i and are never visited. Chaining is therefore one level deep: only bombs
                // inside the first blast extend it.
                for (int i = slots.Count - 1; i >= 0; i--)
                {
                    Slot s = slots[i];
                    if (s.GetChip() && s.GetChip().powerup == Chip.PowerupType.Bomb)
                    {
                        Bomb bOnBomb = s.GetChip().GetComponent<Bomb>();
                        List<Slot> ls = FieldAssistant.main.GetSlotsForMap(s.x, s.y, Bomb.explosionMap[bOnBomb.Radius]);
                        foreach (Slot l in ls)
                        {
                            if (!slots.Contains(l))
                                slots.Add(l);
                        }
                    }
                }

                // The BombSolution holds the blast cells so that the scoring passes can inspect
                // them; ToArray copies the list.
                result.Add(new SessionAssistant.Move
                {
                    powerup = true,
                    fromX = slot.x,
                    fromY = slot.y,
                    toX = slot.x,
                    toY = slot.y,
                    solution = new SessionAssistant.BombSolution
                    {
                        id = -1,
                        x = slot.x,
                        y = slot.y,
                        slots = slots.ToArray(),
                        count = slots.Count
                    },
                    potencial = slots.Count
                });
            }

            // Second pass: swap moves from each unlocked bomb into each straight neighbour for
            // which CanMakeSwap returns true.
            foreach (Bomb bomb in bombs)
            {
                Slot slot = bomb.GetChip().parentSlot.slot;
                if (FieldAssistant.main.IsSlotLocked(slot)) continue;
                // Utils.straightSides supplies the sides, and the slot indexer returns the
                // neighbour on that side or null.
                foreach (Side s in Utils.straightSides)
                {
                    Slot sSlot = slot[s];
                    if (sSlot != null && FieldAssistant.main.CanMakeSwap(slot.x,slot.y,sSlot.x,sSlot.y,true))
                    {
                        List<Slot> slots = null;
                        // Bomb-on-bomb swaps ask BoostManager for a combined explosion map; if it
                        // returns null, the single-bomb map below is used instead.
                        if (sSlot.GetChip().powerup == Chip.PowerupType.Bomb)
                        {
                            int[,] map = BoostManager.GetExplosionMapForBomb(bomb, sSlot.GetChip().GetComponent<Bomb>());
                            if (map != null)
                            {
                                if (map.Length == 1 && map[0, 1] == -1 && map[0, 0] == -1)
                                {
                                    // Every slot on the field is taken as the blast area in this
                                    // branch.
                                    slots = FieldAssistant.main.allSlots;
                                }
                                else
                                {
                                    // The combined map is centred on the neighbour cell, where the
                                    // swap takes place.
                                    slots = FieldAssistant.main.GetSlotsForMap(sSlot.x, sSlot.y, map);
                                    for (int i = slots.Count - 1; i >= 0; i--)
                                    {
                                        Slot s0 = slots[i];
                                        // The swapped bomb's own slot is excluded from chaining,
                                        // and as in the first pass only bombs in the initial area
                                        // add their blasts.
                                        if (s0 != slot && s0.GetChip() && s0.GetChip().powerup == Chip.PowerupType.Bomb)
                                        {
                                            Bomb b = s0.GetChip().GetComponent<Bomb>();
                                            List<Slot> newSlots = FieldAssistant.main.GetSlotsForMap(s0.x, s0.y, Bomb.explosionMap[b.Radius]);
                                            foreach (Slot s1 in newSlots)
                                            {
                                                if (!slots.Contains(s1))
                                                    slots.Add(s1);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Swaps into a non-bomb cell, or bomb pairs with no combined map, use this
                        // bomb's own map centred on the neighbour cell, with one level of
                        // chaining.
                        if (slots == null)
                        {
                            slots = FieldAssistant.main.GetSlotsForMap(sSlot.x, sSlot.y, Bomb.explosionMap[bomb.Radius]);
                            for (int i = slots.Count - 1; i >= 0; i--)
                            {
                                Slot s0 = slots[i];
                                if (s0.GetChip() && s0.GetChip().powerup == Chip.PowerupType.Bomb)
                                {
                                    Bomb b = s0.GetChip().GetComponent<Bomb>();
                                    List<Slot> newSlots = FieldAssistant.main.GetSlotsForMap(s0.x, s0.y, Bomb.explosionMap[b.Radius]);
                                    foreach (Slot s1 in newSlots)
                                    {
                                        if (!slots.Contains(s1))
                                            slots.Add(s1);
                                    }
                                }
                            }
                        }
                        
                        // from and to differ here, so WorkRoutine performs these as swaps rather
                        // than in-place activations.
                        result.Add(new SessionAssistant.Move
                        {
                            powerup = true,
                            fromX = slot.x,
                            fromY = slot.y,
                            toX = sSlot.x,
                            toY = sSlot.y,
                            solution = new SessionAssistant.BombSolution
                            {
                                id = -1,
                                x = sSlot.x,
                                y = sSlot.y,
                                slots = slots.ToArray(),
                                count = slots.Count
                            },
                            potencial = slots.Count
                        });
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a move for each rainbow and each swappable neighbour. The solution lists every
        /// cell that holds a chip with the neighbour's id, or every slot when the neighbour is also
        /// a rainbow.
        /// </summary>
        private List<SessionAssistant.Move> FindRainbowMoves()
        {            
            List<Rainbow> allRainbows = FieldAssistant.main.allRainbows;
            List<SessionAssistant.Move> result = new List<SessionAssistant.Move>();
            foreach (Rainbow rainbow in allRainbows)
            {
                // Rainbows without a parent slot are skipped before .slot is read.
                if(rainbow.GetChip().parentSlot == null) continue;
                
                Slot slot = rainbow.GetChip().parentSlot.slot;
                // A rainbow in a locked slot gets no moves.
                if (FieldAssistant.main.IsSlotLocked(slot)) continue;
                foreach (Side s in Utils.straightSides)
                {
                    // The neighbour must exist, hold a chip, and pass CanMakeSwap.
                    if (slot[s] != null && slot[s].GetChip() && FieldAssistant.main.CanMakeSwap(slot.x,slot.y,slot[s].x,slot[s].y,true))
                    {
                        // Neighbours whose chipType is "Juice" produce no rainbow move.
                        if(slot[s].GetChip().chipType == "Juice") continue;
                        
                        List<Slot> slots = new List<Slot>();
                        int id = slot[s].GetChip().id;
                        // A rainbow-rainbow pair uses id -1 and every slot. The scorers then read
                        // it through their id -1 and blast-list branches, while WorkRoutine still
                        // performs it as a swap because from and to differ.
                        if (slot[s].GetChip().powerup == Chip.PowerupType.Rainbow)
                        {
                            id = -1;
                            slots = FieldAssistant.main.allSlots;
                        }
                        else
                        {
                            // Collects the slot of every chip on the field with the neighbour's
                            // id, skipping chips with no parent slot. Example: five chips of that
                            // id on the board give count and potencial 5.
                            foreach (Chip chip in FieldAssistant.main.allChips)
                            {
                                if(chip.id == id && chip.parentSlot != null)
                                    slots.Add(chip.parentSlot.slot);
                            }
                        }
                        // solution.id carries the neighbour's id, which lets the collect scorers
                        // credit a rainbow against a matching goal.
                        result.Add(new SessionAssistant.Move
                        {
                            powerup = true,
                            fromX = slot.x,
                            fromY = slot.y,
                            toX = slot[s].x,
                            toY = slot[s].y,
                            solution = new SessionAssistant.BombSolution
                            {
                                id = id,
                                x = slot[s].x,
                                y = slot[s].y,
                                slots = slots.ToArray(),
                                count = slots.Count
                            },
                            potencial = slots.Count
                        });
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the field's photo grid at the given cell; any value above zero means a photo is
        /// there.
        /// </summary>
        private bool IsPhotoInSlot(int x, int y)
        {
            return FieldAssistant.main.field.photo[x, y] > 0;
        }

        /// <summary>
        /// Adds the chips in the four orthogonal neighbours of (x, y) that have the given id. A
        /// chip already in the list is not added again, so nuts shared between neighbouring cells
        /// count once.
        /// </summary>
        private void AddChipsNear(List<Chip> toList,int x, int y,int id)
        {
            Slot s = FieldAssistant.main.GetSlot(x - 1, y);
            Slot s1 = FieldAssistant.main.GetSlot(x + 1, y);
            Slot s2 = FieldAssistant.main.GetSlot(x, y - 1);
            Slot s3 = FieldAssistant.main.GetSlot(x, y + 1);
            // Each neighbour is tested independently, and one missing at the board edge simply
            // fails the Unity bool check.
            if (s && s.GetChip() && s.GetChip().id == id && !toList.Contains(s.GetChip()))
            {
                toList.Add(s.GetChip());
            }
            if (s1 && s1.GetChip() && s1.GetChip().id == id && !toList.Contains(s1.GetChip()))
            {
                toList.Add(s1.GetChip());
            }
            if (s2 && s2.GetChip() && s2.GetChip().id == id && !toList.Contains(s2.GetChip()))
            {
                toList.Add(s2.GetChip());
            }
            if (s3 && s3.GetChip() && s3.GetChip().id == id && !toList.Contains(s3.GetChip()))
            {
                toList.Add(s3.GetChip());
            }
        }

        /// <summary>
        /// Adds the chip at (x, y) itself when its id matches and it is not already listed; used
        /// for the pivot cell in nut scoring.
        /// </summary>
        private void AddChipIn(List<Chip> toList, int x, int y,int id)
        {
            Slot s = FieldAssistant.main.GetSlot(x, y);
            if (s && s.GetChip() && s.GetChip().id == id && !toList.Contains(s.GetChip()))
            {
                toList.Add(s.GetChip());
            }
        }
    }
}
