/*
 * Runs one match-3 level session. Initialize reads the current level balance to set the move or
 * time limit, the energy capacity and the completion reward. It then attaches a finish handler and
 * one mini-logic component per goal type found in the field data, and starts either the
 * move-watching MainRoutine or the countdown TimerRoutine. Those routines detect the first move,
 * wait for the limit to run out, lock input and start the no-moves or no-time routine when the
 * level is not complete. Bomb explosions feed an energy bar through CollectEnergy and
 * CollectEnergyFromBombs, and a full bar starts SpentEnergyRoutine, which flies a rainbow chip
 * onto the board. FinishLevelRoutine and ForceFinishLevel end the session, tally coins and hand a
 * LevelFinishData to the finish handler; board-changing routines raise and lower
 * SessionAssistant.main.matching around their work and wait on CanIWait or CanIFinish first.
 */
namespace Match3Engine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Assets.Scripts.Core;
    using Match3Engine.NewFUE;
    using UnityEngine;
    using UnityEngine.Events;

    /// <summary>
    /// Holds the per-level state as a component on the level object; most members are virtual, and
    /// MainRoutine, TimerRoutine and SpentEnergyRoutine cast this to CollectLevelLogic to reach its
    /// Collecting list.
    /// </summary>
    public class LevelLogic : MonoBehaviour
    {
        public ABLevelData ABLevelData;

        /// <summary>
        /// Factor applied in CollectEnergy when turning energy into tournament points; Initialize
        /// sets it to 1 and CollapseAllPowerups raises it to 1.5, so with energy 4 a regular
        /// explosion gives 4 points and an end-of-level one gives 6.
        /// </summary>
        protected float _tPointsMultiplier = 1;

        /// <summary>
        /// Grows only through AddScore, which ignores zero and negative amounts.
        /// </summary>
        protected int _score;

        public int CurrLevelId { get; private set; }

        /// <summary>
        /// Raised by CollectEnergy with the raw energy of each non-rainbow chip, but only while the
        /// energy capacity is above 0.
        /// </summary>
        public event UnityEngine.Events.UnityAction<int> OnCollectEnergy;

        public virtual int Score
        {
            get
            {
                return this._score;
            }
        }

        /// <summary>
        /// Current fill of the energy bar, kept between 0 and _maxEnergyForRainbow;
        /// CollectEnergyFromBombs resets it to 0 as soon as it reaches the capacity.
        /// </summary>
        protected int _energy;

        /// <summary>
        /// Energy needed to earn a rainbow; a value of 0 hides the energy bar in AddBoostersOnField
        /// and turns off energy gathering in CollectEnergy.
        /// </summary>
        protected int _maxEnergyForRainbow = 10;

        protected int _tournamentPoints;

        public int TournamentPoints
        {
            get
            {
                return this._tournamentPoints;
            }

            set
            {
                this._tournamentPoints = value;
            }
        }

        /// <summary>
        /// Fired once by ProcessFirstMove and then cleared; CheckBoosterForAddingToField adds
        /// handlers here so pre-level boosters are charged only once the player actually moves.
        /// </summary>
        public event UnityEngine.Events.UnityAction OnFirstMoveMaked;

        public event UnityEngine.Events.UnityAction<int> OnMovesAdd;

        public event UnityEngine.Events.UnityAction<float> OnTimeAdd;

        public float EndTPointsMultiplier
        {
            get
            {
                return this._tPointsMultiplier;
            }

            set
            {
                this._tPointsMultiplier = value;
            }
        }

        protected float _timeLeft;

        /// <summary>
        /// Assigning the property also refreshes the HUD timer; code that writes _timeLeft
        /// directly, as TimerRoutine does on failure, skips that refresh.
        /// </summary>
        public virtual float TimeLeft
        {
            get
            {
                return this._timeLeft;
            }

            set
            {
                this._timeLeft = value;
                MonoSingleton<HUDController>.Instance.SetTimeLeft(this._timeLeft);
            }
        }

        /// <summary>
        /// The setter pushes the value to the HUD and to analytics; the null check matters because
        /// Initialize assigns this property before it creates AnalyticsCollector.
        /// </summary>
        public virtual int MovesCount
        {
            get
            {
                return this._movesCount;
            }

            set
            {
                this._movesCount = value;
                MonoSingleton<HUDController>.Instance.SetMovesCount(this._movesCount);
                if (this.AnalyticsCollector != null)
                {
                    this.AnalyticsCollector.OnMoveCountChanged();
                }
            }
        }

        protected int _movesCount;

        /// <summary>
        /// Raised by MainRoutine or TimerRoutine each time the limit runs out while the level is
        /// not complete.
        /// </summary>
        protected int _failsCount;

        public int FailsCount
        {
            get
            {
                return this._failsCount;
            }
        }

        protected bool _playing = true;

        public virtual bool IsPlaying
        {
            get
            {
                return this._playing;
            }
        }

        /// <summary>
        /// No code here assigns it; IsComplete is virtual, and every routine here reads the
        /// property rather than this field.
        /// </summary>
        protected bool _complete;

        public virtual bool IsComplete
        {
            get
            {
                return this._complete;
            }
        }

        protected bool _failed;

        public virtual bool IsFailed
        {
            get
            {
                return this._failed;
            }
        }

        /// <summary>
        /// Guard flag set at the very start of FinishLevelRoutine and ForceFinishLevel so that only
        /// one of them can run the finish sequence.
        /// </summary>
        protected bool _finished;

        public virtual bool IsFinished
        {
            get
            {
                return this._finished;
            }
        }

        public bool IsFirstMoveMaked { get; private set; }

        /// <summary>
        /// True only for levels that have a time limit and no move limit; it decides whether
        /// TimerRoutine or MainRoutine drives the session and whether bought goods add time or
        /// moves.
        /// </summary>
        protected bool _timerSession;

        public bool IsTimerSession
        {
            get
            {
                return this._timerSession;
            }
        }

        /// <summary>
        /// Coins paid for completing the level; it is the starting value of the coin tally in both
        /// finish paths.
        /// </summary>
        protected int _rewardForLevelComplete = 50;

        /// <summary>
        /// Lock shared by SpentEnergyRoutine and CollectEnergyFromBombs: while it is set, new bomb
        /// energy waits and a second spending run waits, so a rainbow flight never overlaps a bar
        /// update.
        /// </summary>
        protected bool _spendingEnergy;

        protected int _collectedCoinsCount;

        protected int _collectedBombsCount;

        /// <summary>
        /// Kept so SoftRestart and the finish routines can stop the running session coroutine;
        /// MainRoutine and TimerRoutine clear their own reference when they hand off to the failure
        /// routines.
        /// </summary>
        protected Coroutine _mainRoutineRef;

        protected Coroutine _timerRoutineRef;

        [NonSerialized]
        protected List<LevelMiniLogic> _miniLogics;

        [NonSerialized]
        protected LevelFinishHandler _finishHandler;

        public Match3LevelAnalyticsCollector AnalyticsCollector { get; private set; }

        /// <summary>
        /// Single handler consulted by Collect; with no handler assigned, Collect reports false.
        /// </summary>
        public Func<CollectItemData, bool> OnCollectItem;

        /// <summary>
        /// When set, SpentEnergyRoutine places its rainbow only on a slot that has a neighbour
        /// matching this predicate.
        /// </summary>
        public Predicate<Slot> SpentEnergyExternalPredicate;

        /// <summary>
        /// Baseline for first-move detection: the session routines treat the first change of
        /// _movesCount away from this value as the first move. Timer sessions use int.MaxValue
        /// here.
        /// </summary>
        protected int _startMovesCount;

        /// <summary>
        /// These four fields track a bomb chain within one move: the move count it belongs to, the
        /// summed explosion positions, the number of bombs and whether the chain energy boost
        /// applies.
        /// </summary>
        private int _lastChainMovesCount;

        private Vector3 _lastExplosionPos;

        private int _chainLength;

        private bool _hasExplosionChain;

        /// <summary>
        /// When set, FinishLevelRoutine marks the level finished and stops there, skipping rewards
        /// and the finish handler.
        /// </summary>
        internal bool __debugMode;

        /// <summary>
        /// Chip ids that random bomb and rainbow placement must not overwrite.
        /// </summary>
        protected List<int> _lockReplaceIds = new List<int>();

        /// <summary>
        /// Sets the limits from LevelLoadController.currLevelBalance, falling back to 0 moves, 0
        /// time, capacity 10 and reward 50 when there is no balance. The order matters: mini logics
        /// are created before the session coroutine starts, and the HUD setters run before
        /// AnalyticsCollector exists.
        /// </summary>
        public virtual void Initialize(int levelNum, Match3Level.FieldData fd)
        {
            this.CurrLevelId = levelNum;
            this._movesCount = ((!(LevelLoadController.currLevelBalance != null)) ? 0 : LevelLoadController.currLevelBalance.steps);
            this._timeLeft = ((LevelLoadController.currLevelBalance == null) ? 0 : LevelLoadController.currLevelBalance.time);
            this._maxEnergyForRainbow = ((LevelLoadController.currLevelBalance != null) ? LevelLoadController.currLevelBalance.capacity : 10);
            this._rewardForLevelComplete = ((LevelLoadController.currLevelBalance != null) ? LevelLoadController.currLevelBalance.coins : 50);
            // A balance that gives 0 coins still pays 10 coins on completion.
            if (this._rewardForLevelComplete == 0)
            {
                this._rewardForLevelComplete = 10;
            }
            // Computed before the 50-move fallback below, so a level with neither limit becomes a
            // moves session, and a level with both limits is also a moves session.
            this._timerSession = (this._timeLeft > 0f && this._movesCount <= 0);
            this._playing = true;
            this._miniLogics = new List<LevelMiniLogic>();
            LevelSequenceMod sequenceMode = LevelLoadController.SequenceMode;
            // Daily challenge levels get the SequenceLevelFinishHandler variant; every other
            // sequence mode gets the plain LevelFinishHandler.
            if (sequenceMode != LevelSequenceMod.DailyChallangeMode)
            {
                this._finishHandler = base.gameObject.AddComponent<LevelFinishHandler>();
            }
            else
            {
                this._finishHandler = base.gameObject.AddComponent<SequenceLevelFinishHandler>();
            }
            this._finishHandler.Logic = this;
            this.InitMiniLogics(fd);
            // For example, a balance with steps 0 and time 0 ends up with 50 moves and
            // MainRoutine.
            if (this._movesCount <= 0 && this._timeLeft <= 0f)
            {
                this._movesCount = 50;
                Debug.Log("<color=red>Incorrect level limits! set to default moves 50</color>");
            }
            if (this._timerSession)
            {
                this.TimeLeft = this._timeLeft;
                // Timer sessions show int.MaxValue moves and use the same value as the first-move
                // baseline, so first-move detection still works by comparing _movesCount to
                // _startMovesCount.
                this.MovesCount = (this._startMovesCount = int.MaxValue);
                this._timerRoutineRef = base.StartCoroutine(this.TimerRoutine());
            }
            else
            {
                this.MovesCount = (this._startMovesCount = this._movesCount);
                this._mainRoutineRef = base.StartCoroutine(this.MainRoutine());
            }
            // ControlAssistant.OnSelectSlot is static, so OnDestroy must remove this subscription
            // again.
            ControlAssistant.OnSelectSlot += new Action<Slot>(this.ApplyBoost);
            this.AnalyticsCollector = new Match3LevelAnalyticsCollector(this);
            MonoSingleton<HUDController>.Instance.SetTimeLimitMode(this._timerSession);
            // Resets the tournament multiplier that a previous CollapseAllPowerups may have left
            // at 1.5.
            this._tPointsMultiplier = 1f;
        }

        /// <summary>
        /// Returns the live list, not a copy, so callers see mini logics exactly as this component
        /// holds them.
        /// </summary>
        public IEnumerable<LevelMiniLogic> GetMiniLogics()
        {
            return this._miniLogics;
        }

        /// <summary>
        /// A bomb may go only where FieldAssistant allows a chip replacement, the chip id is not
        /// locked, and no neighbouring slot already holds a rainbow powerup.
        /// </summary>
        private bool RandomSlotForBombCondition(Slot s)
        {
            return FieldAssistant.main.CanReplaceChip(s, true, false) && !this._lockReplaceIds.Contains(s.GetChip().id) && !FieldAssistant.main.IsAnyNearSlot(s, (Slot x) => (bool) x.GetChip() && x.GetChip().powerup == Chip.PowerupType.Rainbow);
        }

        /// <summary>
        /// A rainbow needs a replaceable chip whose slot can take a rainbow swap, and the chip id
        /// must not be locked.
        /// </summary>
        private bool RandomSlotForRainbowCondition(Slot s)
        {
            return FieldAssistant.main.CanReplaceChip(s, true, true) && FieldAssistant.main.IsRainbowCanSwap(s) && !this._lockReplaceIds.Contains(s.GetChip().id);
        }

        private BoosterSwap _boosterSwap;

        /// <summary>
        /// Set by AddBoostersOnField and consumed, then cleared, by AddBoostersOnFieldCoroutine
        /// once the board is ready.
        /// </summary>
        private bool BombSelected;

        private bool LightningSelected;

        private bool DynamiteandLightningSelected;

        private bool MegaBombSelected;

        private bool DepthBombSelected;

        /// <summary>
        /// Does nothing without a GameController instance. Otherwise it sets up the booster panel
        /// and energy bar, records which pre-level boosters were selected, and starts the coroutine
        /// that places them.
        /// </summary>
        public void AddBoostersOnField()
        {
            if (MonoSingleton<GameController>.HasInstance)
            {
                // The secondary booster flag is on only when both Swap and Hammer are unlocked.
                MonoSingleton<HUDController>.Instance.secondary = (!MonoSingleton<GameController>.Instance.IsBoosterLocked(BoosterType.Swap) && !MonoSingleton<GameController>.Instance.IsBoosterLocked(BoosterType.Hammer));
                if (!MonoSingleton<GameController>.Instance.IsBoosterLocked(BoosterType.Hammer))
                {
                    MonoSingleton<HUDController>.Instance.ShowBoosterPanel();
                }
                else
                {
                    MonoSingleton<HUDController>.Instance.HideBoosterPanel(false);
                }
                if (!MonoSingleton<GameController>.Instance.IsBoosterLocked(BoosterType.Swap))
                {
                    // The swap booster component is attached disabled, so it takes no input until
                    // something enables it.
                    this._boosterSwap = base.gameObject.AddComponent<BoosterSwap>();
                    this._boosterSwap.enabled = false;
                }
                MonoSingleton<HUDController>.Instance.hiddenEnergyBar = (this._maxEnergyForRainbow == 0);
                if (MonoSingleton<HUDController>.Instance.hiddenEnergyBar)
                {
                    MonoSingleton<HUDController>.Instance.HideEnergyBar();
                }
                // Each check also deselects the booster and defers charging for it to the first
                // move.
                if (this.CheckBoosterForAddingToField(BoosterType.TwoBombs))
                {
                    this.BombSelected = true;
                }
                if (this.CheckBoosterForAddingToField(BoosterType.Lightning))
                {
                    this.LightningSelected = true;
                }
                if (this.CheckBoosterForAddingToField(BoosterType.DynamiteAndLightning))
                {
                    this.DynamiteandLightningSelected = true;
                }
                if (this.CheckBoosterForAddingToField(BoosterType.MegaBomb))
                {
                    this.MegaBombSelected = true;
                }
                if (this.CheckBoosterForAddingToField(BoosterType.DepthBomb))
                {
                    this.DepthBombSelected = true;
                }
                base.StartCoroutine(this.AddBoostersOnFieldCoroutine());
            }
        }

        /// <summary>
        /// Returns true only when the player owns at least one of the booster and has it selected.
        /// It deselects the booster at once so a later call cannot pick it up again. The charge is
        /// deferred to a OnFirstMoveMaked handler, which tracks the achievement and reports
        /// analytics only if UseBooster succeeds.
        /// </summary>
        private bool CheckBoosterForAddingToField(BoosterType boosterType)
        {
            if (MonoSingleton<GameController>.Instance.GetBoosterCount(boosterType) > 0 && MonoSingleton<GameController>.Instance.IsBoosterSelected(boosterType))
            {
                MonoSingleton<GameController>.Instance.DeselectBooster(boosterType);
                this.OnFirstMoveMaked += delegate ()
                {
                    MonoSingleton<Achievements>.Instance.TrackUseBooster(boosterType);
                    if (MonoSingleton<GameController>.Instance.UseBooster(boosterType))
                    {
                        this.AnalyticsCollector.OnUseBooster(boosterType);
                    }
                };
                return true;
            }
            return false;
        }

        /// <summary>
        /// Waits until the field is visible, no tutorial step is running and the session can
        /// finish. It then places each selected booster's powerups with the bomb and rainbow
        /// placement rules and clears the flags so a second run places nothing.
        /// </summary>
        public IEnumerator AddBoostersOnFieldCoroutine()
        {
            while (MonoSingleton<FieldCamera>.Instance.IsFieldHided)
            {
                yield return 0;
            }
            while (FUEController.fueInProgress != null)
            {
                yield return 0;
            }
            while (!SessionAssistant.main.CanIFinish())
            {
                yield return 0;
            }
            int i;
            // Raising matching before the replacements and lowering it after them brackets the
            // board changes, the same pattern SpentEnergyRoutine uses around its rainbow.
            SessionAssistant.main.matching = (i = SessionAssistant.main.matching) + 1;
            if (this.BombSelected)
            {
                FieldAssistant.main.ReplaceRandomChipToPowerup(1, new Predicate<Slot>(this.RandomSlotForBombCondition));
                this.BombSelected = false;
            }
            if (this.LightningSelected)
            {
                // Lightning places a rainbow and also a type-1 powerup, and DynamiteAndLightning
                // below places a type-2 and a type-1 powerup.
                FieldAssistant.main.ReplaceRandomChipToRainbow(new Predicate<Slot>(this.RandomSlotForRainbowCondition));
                FieldAssistant.main.ReplaceRandomChipToPowerup(1, new Predicate<Slot>(this.RandomSlotForBombCondition));
                this.LightningSelected = false;
            }
            if (this.DynamiteandLightningSelected)
            {
                FieldAssistant.main.ReplaceRandomChipToPowerup(2, new Predicate<Slot>(this.RandomSlotForBombCondition));
                FieldAssistant.main.ReplaceRandomChipToPowerup(1, new Predicate<Slot>(this.RandomSlotForBombCondition));
                this.DynamiteandLightningSelected = false;
            }
            if (this.MegaBombSelected)
            {
                FieldAssistant.main.ReplaceRandomChipToPowerup(4, new Predicate<Slot>(this.RandomSlotForBombCondition));
                this.MegaBombSelected = false;
            }
            if (this.DepthBombSelected)
            {
                FieldAssistant.main.ReplaceRandomChipToPowerup(5, new Predicate<Slot>(this.RandomSlotForBombCondition));
                this.DepthBombSelected = false;
            }
            SessionAssistant.main.matching = (i = SessionAssistant.main.matching) - 1;
            yield break;
        }

        /// <summary>
        /// Adds one component per goal kind present in the field data, in a fixed order that is
        /// also the order of _miniLogics. Most kinds are detected by a non-null settings object,
        /// the coral goal by a cell scan, and the photo goal only when its photo id is non-empty.
        /// </summary>
        private void InitMiniLogics(Match3Level.FieldData fd)
        {
            if (fd.colorBottles != null)
            {
                ColorBottleMiniLogic colorBottleMiniLogic = base.gameObject.AddComponent<ColorBottleMiniLogic>();
                colorBottleMiniLogic.Initialize(fd);
                this._miniLogics.Add(colorBottleMiniLogic);
            }
            if (this.HasCoral(fd))
            {
                HoneyMiniLogic honeyMiniLogic = base.gameObject.AddComponent<HoneyMiniLogic>();
                honeyMiniLogic.Initialize(fd);
                this._miniLogics.Add(honeyMiniLogic);
            }
            if (fd.jam != null)
            {
                JuiceMiniLogic juiceMiniLogic = base.gameObject.AddComponent<JuiceMiniLogic>();
                juiceMiniLogic.Initialize(fd);
                this._miniLogics.Add(juiceMiniLogic);
            }
            if (fd.nuts != null)
            {
                NutsMiniLogic nutsMiniLogic = base.gameObject.AddComponent<NutsMiniLogic>();
                nutsMiniLogic.Initialize(fd);
                this._miniLogics.Add(nutsMiniLogic);
            }
            if (fd.starGoal1 != null)
            {
                BerryWithStarMiniLogic berryWithStarMiniLogic = base.gameObject.AddComponent<BerryWithStarMiniLogic>();
                berryWithStarMiniLogic.Initialize(fd);
                this._miniLogics.Add(berryWithStarMiniLogic);
            }
            if (fd.photoFragment != null && !string.IsNullOrEmpty(fd.photoFragment.photoId))
            {
                PhotoMiniLogic photoMiniLogic = base.gameObject.AddComponent<PhotoMiniLogic>();
                photoMiniLogic.Initialize(fd);
                this._miniLogics.Add(photoMiniLogic);
            }
            if (fd.lizardSettings != null)
            {
                LizardMiniLogic lizardMiniLogic = base.gameObject.AddComponent<LizardMiniLogic>();
                lizardMiniLogic.Initialize(fd);
                this._miniLogics.Add(lizardMiniLogic);
            }
            if (fd.cornSettings != null)
            {
                BombcornMiniLogic bombcornMiniLogic = base.gameObject.AddComponent<BombcornMiniLogic>();
                bombcornMiniLogic.Initialize(fd);
                this._miniLogics.Add(bombcornMiniLogic);
            }
            if (fd.rollerSettings != null)
            {
                RollersMiniLogic rollersMiniLogic = base.gameObject.AddComponent<RollersMiniLogic>();
                rollersMiniLogic.Initialize(fd);
                this._miniLogics.Add(rollersMiniLogic);
            }
        }

        /// <summary>
        /// Returns true at the first cell with a positive yogurt value; a field with no lines or no
        /// such cell returns false.
        /// </summary>
        private bool HasCoral(Match3Level.FieldData fd)
        {
            foreach (Match3Level.LineData lineData in fd.lines)
            {
                foreach (Match3Level.CellData cellData in lineData.cells)
                {
                    if (cellData.yogurt > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Fails fast on the first incomplete mini logic; with no mini logics at all the level
        /// counts as complete on this check.
        /// </summary>
        protected virtual bool IsAllMiniLogicsComplete()
        {
            foreach (LevelMiniLogic levelMiniLogic in this._miniLogics)
            {
                if (!levelMiniLogic.IsComplete)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Stops whichever session coroutines exist and starts a fresh one for the session type. A
        /// restarted routine leaves its first-move loop at once when IsFirstMoveMaked is already
        /// set. Errors are logged and swallowed, and the exception itself is printed only in debug
        /// mode.
        /// </summary>
        public virtual void SoftRestart()
        {
            try
            {
                if (this._mainRoutineRef != null)
                {
                    base.StopCoroutine(this._mainRoutineRef);
                }
                if (this._timerRoutineRef != null)
                {
                    base.StopCoroutine(this._timerRoutineRef);
                }
                if (this._timerSession)
                {
                    this._timerRoutineRef = base.StartCoroutine(this.TimerRoutine());
                }
                else
                {
                    this._mainRoutineRef = base.StartCoroutine(this.MainRoutine());
                }
            }
            catch (Exception ex)
            {
                AppUtils.LogToUnityServerWithLevel("[LevelLogic.SoftRestart] Error!");
                if (ResourceManager.GetGeneralSettings().DebugMode)
                {
                    Debug.Log(ex);
                }
            }
        }

        /// <summary>
        /// The removal works with a new delegate because delegates compare equal when target and
        /// method match. The swap booster and every mini logic component are destroyed with this
        /// component.
        /// </summary>
        private void OnDestroy()
        {
            ControlAssistant.OnSelectSlot -= new Action<Slot>(this.ApplyBoost);
            if (this._boosterSwap)
            {
                UnityEngine.Object.Destroy(this._boosterSwap);
            }
            foreach (LevelMiniLogic levelMiniLogic in this._miniLogics)
            {
                UnityEngine.Object.Destroy(levelMiniLogic);
            }
        }

        /// <summary>
        /// Runs its body only once per level. It starts analytics, and when the finish handler
        /// wants start tracking it records the level start, the daily challenge start in that mode,
        /// and saves. Then it fires the deferred booster handlers. On failure the log line lists
        /// which of its dependencies were null.
        /// </summary>
        public void ProcessFirstMove()
        {
            try
            {
                if (this.IsFirstMoveMaked)
                {
                    return;
                }
                this.IsFirstMoveMaked = true;
                this.AnalyticsCollector.OnLevelStart();
                if (this._finishHandler.CheckLevelWasStarted)
                {
                    MonoSingleton<GameController>.Instance.Match3LevelStarted(true);
                    if (LevelLoadController.SequenceMode == LevelSequenceMod.DailyChallangeMode)
                    {
                        MonoSingleton<GameController>.Instance.DailyChallenges.StartMatch3Level(true);
                    }
                    MonoSingleton<StorageController>.Instance.SaveAll(true);
                }
                if (this.OnFirstMoveMaked != null)
                {
                    this.OnFirstMoveMaked();
                }
                // Clearing the event means a later call, or a SoftRestart, cannot charge pre-level
                // boosters twice.
                this.OnFirstMoveMaked = null;
            }
            catch (Exception ex)
            {
                AppUtils.LogToUnityServerWithLevel(string.Format("[LevelLogic.ProcessFirstMove] Error!  Nulls: _finishHandler:{0} Achievements:{1} AnalyticsController:{2} DailyChallenges:{3}", new object[]
                {
                    this._finishHandler == null,
                    MonoSingleton<Achievements>.Instance == null,
                    MonoSingleton<AnalyticsController>.Instance == null,
                    MonoSingleton<GameController>.Instance.DailyChallenges == null
                }));
                if (ResourceManager.GetGeneralSettings().DebugMode)
                {
                    Debug.Log(ex);
                }
            }
        }

        /// <summary>
        /// Delegates entirely to OnCollectItem; the virtual lets subclasses change how collection
        /// is judged.
        /// </summary>
        public virtual bool Collect(CollectItemData data)
        {
            return this.OnCollectItem != null && this.OnCollectItem(data);
        }

        /// <summary>
        /// Handles energy from an exploding chip in up to three ways. Tournament-ready users get
        /// energy × multiplier in points, rounded. After completion the chip pays coins instead of
        /// energy. During play only non-rainbow chips feed OnCollectEnergy and, for bombs, the
        /// chain tracker and the energy flight.
        /// </summary>
        public virtual void CollectEnergy(int energy, ChipBehaviour chipBeh = null)
        {
            if (MonoSingleton<GameController>.Instance.IsUserReadyForTournaments())
            {
                this.AddTournamentPoints(Mathf.RoundToInt((float)energy * this._tPointsMultiplier), chipBeh.transform.position, MonoSingleton<HUDController>.Instance.GetEnergyBar().IsX3ScoreActive);
            }
            if (this.IsComplete)
            {
                int coins = 1;
                // Coins come from Constants.CoinsForBomb by chip id when listed. Otherwise a
                // rainbow pays 4 and a bomb pays its radius plus one, so a radius-2 bomb missing
                // from the table pays 3 coins.
                if (!Constants.CoinsForBomb.TryGetValue(chipBeh.GetChip().id, out coins))
                {
                    coins = ((!(chipBeh is Rainbow)) ? ((chipBeh as Bomb).Radius + 1) : 4);
                }
                this.CollectCoinsFromBombs(chipBeh.transform, coins);
            }
            else if (!(chipBeh is Rainbow))
            {
                if (this.OnCollectEnergy != null && this._maxEnergyForRainbow > 0)
                {
                    this.OnCollectEnergy(energy);
                }
                if (chipBeh is Bomb)
                {
                    this.CheckForExplosionChain(chipBeh as Bomb);
                    if (this._maxEnergyForRainbow > 0)
                    {
                        // Bombs send radius + 1 energy particles. While a chain is active the
                        // credited energy is scaled by Constants.BOMBS_CHAIN_ENERGY_BOOST and
                        // rounded.
                        base.StartCoroutine(this.CollectEnergyFromBombs(chipBeh.transform, (chipBeh as Bomb).Radius + 1, (!this._hasExplosionChain) ? energy : Mathf.RoundToInt(energy * Constants.BOMBS_CHAIN_ENERGY_BOOST)));
                    }
                }
            }
        }

        /// <summary>
        /// Chains are keyed by the move count: the first bomb seen at a new MovesCount starts a
        /// chain of length 1. Each further bomb at the same count adds its position to a running
        /// sum. The second bomb turns on the energy boost and starts the watcher coroutine, so
        /// three bombs in one move give length 3 and one watcher.
        /// </summary>
        private void CheckForExplosionChain(Bomb bomb)
        {
            if (this.MovesCount != this._lastChainMovesCount)
            {
                this._lastChainMovesCount = this.MovesCount;
                this._chainLength = 1;
                this._lastExplosionPos = bomb.transform.position;
                this._hasExplosionChain = false;
            }
            else
            {
                this._lastExplosionPos += bomb.transform.position;
                this._chainLength++;
                if (this._chainLength == 2)
                {
                    this._hasExplosionChain = true;
                    base.StartCoroutine(this.ExplosionChainRoutine(this.MovesCount));
                }
            }
        }

        /// <summary>
        /// Polls every 0.055 s and keeps the latest length and summed position while the chain
        /// grows within the same move. After four checks in a row without growth, about 0.22 s, it
        /// stops. It reports the average position and the length clamped to
        /// Constants.BOMBS_MAX_CHAIN; three bombs summing to (3, 6, 0) place the popup at (1, 2,
        /// 0).
        /// </summary>
        private IEnumerator ExplosionChainRoutine(int movesCount)
        {
            int chainPrevLength = this._chainLength;
            Vector3 explosionPos = this._lastExplosionPos;
            int checks = 0;
            while (true)
            {
                yield return new WaitForSeconds(0.055f);
                if (chainPrevLength < this._chainLength && this.MovesCount == movesCount)
                {
                    chainPrevLength = this._chainLength;
                    explosionPos = this._lastExplosionPos;
                    checks = 0;
                }
                else
                {
                    checks++;
                    if (checks > 3)
                    {
                        break;
                    }
                }
            }
            // If a new move already started, CheckForExplosionChain has reset the flag for the new
            // chain, so it is cleared here only when the move is unchanged.
            if (this.MovesCount == movesCount)
            {
                this._hasExplosionChain = false;
            }
            this.OnExplosionChainEnd(explosionPos / (float)chainPrevLength, Mathf.Clamp(chainPrevLength, 0, Constants.BOMBS_MAX_CHAIN));
            yield break;
        }

        public void OnExplosionChainEnd(Vector3 pos, int length)
        {
            MonoSingleton<HUDController>.Instance.ShowExplosionChainPopup(pos, length);
        }

        /// <summary>
        /// Negative and zero amounts are ignored, and the result is true in every case.
        /// </summary>
        public virtual bool AddScore(int score)
        {
            if (score > 0)
            {
                this._score += score;
            }
            return true;
        }

        /// <summary>
        /// Turns a full energy bar into a rainbow chip. It waits for any earlier run, takes the
        /// _spendingEnergy lock and plays the fill animation. It picks a slot, flies a new rainbow
        /// there from the energy bar, and releases the lock. Every early exit releases the lock
        /// too, so bomb energy can resume.
        /// </summary>
        protected virtual IEnumerator SpentEnergyRoutine()
        {
            while (this._spendingEnergy)
            {
                yield return 0;
            }
            this._spendingEnergy = true;
            // When the level is already finished and the handler asks not to spend energy on
            // finish, the run ends without creating a rainbow.
            if (this._finished && this._finishHandler.NonSpentEnergyOnFinish)
            {
                this._spendingEnergy = false;
                yield break;
            }
            // Holds the rainbow back while the limit is at zero, for example while the player is
            // out of moves, and continues once time or moves are added.
            if (this._timerSession)
            {
                yield return new WaitWhile(() => this._timeLeft <= 0f);
            }
            else
            {
                yield return new WaitWhile(() => this._movesCount <= 0);
            }
            MonoSingleton<HUDController>.Instance.GetEnergyBar().PlayFilledAnim();
            AudioAssistant.Shot("CreateRainbow", 0f);
            float startWaitTime = Time.time;
            yield return new WaitUntil(() => SessionAssistant.main.CanIWait() || this._finished);
            float diff = Time.time - startWaitTime;
            // Keeps the fill animation on screen for at least 0.2 s: if the session became ready
            // after 0.05 s, it waits another 0.15 s.
            if (diff < 0.200000018f)
            {
                yield return new WaitForSeconds(0.200000018f - diff);
            }
            MonoSingleton<HUDController>.Instance.GetEnergyBar().StopFilledAnim();
            // The limit is checked again because it may have reached zero during the wait above;
            // after finishing, the wait is skipped.
            if (!this._finished)
            {
                if (this._timerSession)
                {
                    yield return new WaitWhile(() => this._timeLeft <= 0f);
                }
                else
                {
                    yield return new WaitWhile(() => this._movesCount <= 0);
                }
            }
            MonoSingleton<HUDController>.Instance.GetEnergyBar().HideRainbow();
            Vector3 chipBornPos = MonoSingleton<HUDController>.Instance.GetEnergyBar().GetChipBornPos();
            // The rainbow is born at the energy bar's position flattened onto the board's z = 0
            // plane.
            chipBornPos.z = 0f;
            Slot slot = null;
            // During the energy tutorial step, the rainbow goes next to a chip of the first
            // collect goal: the slot above is preferred, then the slot below. Either must be
            // unlocked and hold a chip of another id. Without such a slot it falls back to random
            // placement.
            if (FUEController.fueInProgress != null && FUEController.fueInProgress.action is FUEUseEnergyAction)
            {
                for (int i = 0; i < FieldAssistant.main.allChips.Count; i++)
                {
                    Chip chip = FieldAssistant.main.allChips[i];
                    CollectLevelLogic collectLevelLogic = this as CollectLevelLogic;
                    int fueEnergyDropId = collectLevelLogic.Collecting[0].id;
                    if (collectLevelLogic != null && chip.id == fueEnergyDropId)
                    {
                        Slot slot2 = chip.parentSlot.slot;
                        if (slot2[Side.Top] != null && !slot2[Side.Top].locked && slot2[Side.Top].GetChip() && slot2[Side.Top].GetChip().id != fueEnergyDropId)
                        {
                            slot = slot2[Side.Top];
                            break;
                        }
                        if (slot2[Side.Bottom] != null && !slot2[Side.Bottom].locked && slot2[Side.Bottom].GetChip() && slot2[Side.Bottom].GetChip().id != fueEnergyDropId)
                        {
                            slot = slot2[Side.Bottom];
                            break;
                        }
                    }
                }
                if (slot == null)
                {
                    this.GenerateRainbowSlot(out slot);
                }
            }
            else
            {
                this.GenerateRainbowSlot(out slot);
            }
            // With no usable slot or a hidden field, the bar is refreshed and the energy is spent
            // without a rainbow.
            if (slot == null || !MonoSingleton<FieldCamera>.Instance.IsFieldShown)
            {
                MonoSingleton<HUDController>.Instance.GetEnergyBar().PlayRefreshAnim();
                this._spendingEnergy = false;
                yield break;
            }
            int i2;
            SessionAssistant.main.matching = (i2 = SessionAssistant.main.matching) + 1;
            Chip rainbow = FieldAssistant.main.GetNewRainbow(slot.x, slot.y, chipBornPos, 0, true);
            if (slot == null || !MonoSingleton<FieldCamera>.Instance.IsFieldShown)
            {
                rainbow.HideChip();
            }
            else
            {
                // The chip already in the slot is hidden and replaced by the rainbow before the
                // flight animation starts.
                if (slot.GetChip())
                {
                    slot.GetChip().HideChip();
                }
                slot.SetChip(rainbow);
            }
            // The flight starts from a vector pointing left, rotated by a random angle from -30 to
            // 29 degrees. The returned duration times the landing sound to play 0.2 s before
            // arrival.
            float animDuration = AnimationAssistant.main.NewRainbowFlyTo(rainbow.transform, slot.transform.position, Utils.Rotate2DVec(Vector3.left * 2f, (float)UnityEngine.Random.Range(-30, 30)), 0.9f, 0.9f, 1.5f, 0.8f, 12f);
            AudioAssistant.Shot("CreateRainbow", animDuration - 0.2f);
            SpriteRenderer[] components = rainbow.GetComponentsInChildren<SpriteRenderer>();
            // Sorting order is raised by 100 for the flight so the rainbow draws above the board,
            // and lowered by the same amount after it lands.
            for (int j = 0; j < components.Length; j++)
            {
                components[j].sortingOrder += 100;
            }
            yield return new WaitForSeconds(0.3f);
            MonoSingleton<HUDController>.Instance.GetEnergyBar().PlayRefreshAnim();
            if (MonoSingleton<GameController>.Instance.IsUserReadyForTournaments())
            {
                MonoSingleton<HUDController>.Instance.GetEnergyBar().SetX3Score(true);
            }
            // Redraws the bar from the current _energy; bomb energy cannot be added while
            // _spendingEnergy is still set.
            MonoSingleton<HUDController>.Instance.SetScore(this._energy, (float)this._energy / (float)this._maxEnergyForRainbow);
            yield return new WaitForSeconds(animDuration - 0.25f);
            components = rainbow.GetComponentsInChildren<SpriteRenderer>();
            for (int j = 0; j < components.Length; j++)
            {
                components[j].sortingOrder -= 100;
            }
            this._spendingEnergy = false;
            SessionAssistant.main.matching = (i2 = SessionAssistant.main.matching) - 1;
            yield break;
        }

        /// <summary>
        /// Uses the external predicate when one is set and the lock-list and rainbow-swap rules
        /// otherwise. The caller treats a null slot as no place available.
        /// </summary>
        private void GenerateRainbowSlot(out Slot slot)
        {
            if (this.SpentEnergyExternalPredicate != null)
            {
                slot = FieldAssistant.main.GetRandomSlot(null, (Slot x) => FieldAssistant.main.CanReplaceChip(x, true, true) && FieldAssistant.main.IsAnyNearSlot(x, this.SpentEnergyExternalPredicate));
            }
            else
            {
                slot = FieldAssistant.main.GetRandomSlot(null, (Slot x) => FieldAssistant.main.CanReplaceChip(x, true, true) && !this._lockReplaceIds.Contains(x.GetChip().id) && FieldAssistant.main.IsRainbowCanSwap(x));
            }
        }

        /// <summary>
        /// Slot selections apply the hammer only while the Hammer booster is selected; a null slot
        /// is ignored.
        /// </summary>
        public virtual void ApplyBoost(Slot slot)
        {
            if (slot == null)
            {
                return;
            }
            if (MonoSingleton<GameController>.Instance.IsBoosterSelected(BoosterType.Hammer))
            {
                BoostManager.ApplyHammerBoost(slot);
            }
        }

        /// <summary>
        /// Applies a bought or granted item. Bundles track achievements for their non-zero booster
        /// kinds, place board powerups, add Hammer and Swap to the inventory and add time or moves
        /// for the session type. Time, moves and lizard items act directly. Only the bundle, time
        /// and moves branches return true; every other type, ReturnLizards included, reaches the
        /// final false.
        /// </summary>
        public virtual bool ApplyGoods(Goods goods)
        {
            if (goods is ExtraBundle)
            {
                ExtraBundle extraBundle = goods as ExtraBundle;
                if (extraBundle.BombsCount > 0)
                {
                    MonoSingleton<Achievements>.Instance.TrackUseBooster(BoosterType.Bomb);
                }
                if (extraBundle.DynamiteCount > 0)
                {
                    MonoSingleton<Achievements>.Instance.TrackUseBooster(BoosterType.Dynamite);
                }
                if (extraBundle.WarheadsCount > 0)
                {
                    MonoSingleton<Achievements>.Instance.TrackUseBooster(BoosterType.Warhead);
                }
                if (extraBundle.LightningCount > 0)
                {
                    MonoSingleton<Achievements>.Instance.TrackUseBooster(BoosterType.Lightning);
                }
                if (extraBundle.HammerCount > 0)
                {
                    MonoSingleton<Achievements>.Instance.TrackUseBooster(BoosterType.Hammer);
                }
                if (extraBundle.SwapCount > 0)
                {
                    MonoSingleton<Achievements>.Instance.TrackUseBooster(BoosterType.Swap);
                }
                for (int i = 0; i < extraBundle.BombsCount; i++)
                {
                    FieldAssistant.main.ReplaceRandomChipToPowerup(1, new Predicate<Slot>(this.RandomSlotForBombCondition));
                }
                for (int j = 0; j < extraBundle.DynamiteCount; j++)
                {
                    FieldAssistant.main.ReplaceRandomChipToPowerup(2, new Predicate<Slot>(this.RandomSlotForBombCondition));
                }
                for (int k = 0; k < extraBundle.WarheadsCount; k++)
                {
                    FieldAssistant.main.ReplaceRandomChipToPowerup(3, new Predicate<Slot>(this.RandomSlotForBombCondition));
                }
                for (int l = 0; l < extraBundle.MegaBombCount; l++)
                {
                    FieldAssistant.main.ReplaceRandomChipToPowerup(4, new Predicate<Slot>(this.RandomSlotForBombCondition));
                }
                for (int m = 0; m < extraBundle.DepthBombCount; m++)
                {
                    FieldAssistant.main.ReplaceRandomChipToPowerup(5, new Predicate<Slot>(this.RandomSlotForBombCondition));
                }
                for (int n = 0; n < extraBundle.LightningCount; n++)
                {
                    FieldAssistant.main.ReplaceRandomChipToRainbow(new Predicate<Slot>(this.RandomSlotForRainbowCondition));
                }
                // Hammer and Swap from a bundle go to the inventory rather than onto the board.
                if (extraBundle.HammerCount > 0)
                {
                    MonoSingleton<GameController>.Instance.AddBooster(BoosterType.Hammer, extraBundle.HammerCount);
                }
                if (extraBundle.SwapCount > 0)
                {
                    MonoSingleton<GameController>.Instance.AddBooster(BoosterType.Swap, extraBundle.SwapCount);
                }
                MonoSingleton<HUDController>.Instance.RefreshBoosterButtons();
                // A timer session receives the bundle's time and a moves session its moves. With 0
                // moves left, a bundle of 5 moves sets 5, raises OnMovesAdd(5) and continues the
                // session.
                if (this._timerSession)
                {
                    this.TimeLeft += extraBundle.TimeAdd;
                    if (this.OnTimeAdd != null)
                    {
                        this.OnTimeAdd(extraBundle.TimeAdd);
                    }
                    if (this.TimeLeft > 0f)
                    {
                        SessionAssistant.main.ContinueSession();
                    }
                }
                else
                {
                    this.MovesCount += extraBundle.MovesCount;
                    if (this.OnMovesAdd != null)
                    {
                        this.OnMovesAdd(extraBundle.MovesCount);
                    }
                    if (this.MovesCount > 0)
                    {
                        SessionAssistant.main.ContinueSession();
                    }
                }
                return true;
            }
            if (goods is ExtraTime)
            {
                this.TimeLeft += (goods as ExtraTime).Count;
                if (this.OnTimeAdd != null)
                {
                    this.OnTimeAdd((goods as ExtraTime).Count);
                }
                if (this.TimeLeft > 0f)
                {
                    SessionAssistant.main.ContinueSession();
                }
                return true;
            }
            if (goods is ExtraMoves)
            {
                this.MovesCount += (goods as ExtraMoves).Count;
                if (this.OnMovesAdd != null)
                {
                    this.OnMovesAdd((goods as ExtraMoves).Count);
                }
                if (this.MovesCount > 0)
                {
                    SessionAssistant.main.ContinueSession();
                }
                return true;
            }
            if (goods is ReturnLizards)
            {
                // List.Find returns null when no lizard logic exists, and the Unity object bool
                // conversion turns that into false.
                if (this._miniLogics.Find((LevelMiniLogic x) => x is LizardMiniLogic))
                {
                    LizardMiniLogic lizardMiniLogic = this._miniLogics.Find((LevelMiniLogic x) => x is LizardMiniLogic) as LizardMiniLogic;
                    lizardMiniLogic.MoveLizardsDown((goods as ReturnLizards).Count);
                    // The session resumes only if moving the lizards down leaves the lizard goal
                    // not failed.
                    if (!lizardMiniLogic.IsFailed)
                    {
                        SessionAssistant.main.ContinueSession();
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Each frame it compares _movesCount with the starting value until a move lowers it, then
        /// calls ProcessFirstMove, which ends that loop. It then waits for MovesCount to reach 0;
        /// goods can raise it again in the meantime. It locks input and waits on CanIFinish through
        /// Utils.WaitFor. An incomplete level then counts a fail and hands over to NoMovesRoutine,
        /// while a complete one simply ends the routine.
        /// </summary>
        protected virtual IEnumerator MainRoutine()
        {
            while (!this.IsFirstMoveMaked)
            {
                if (this._movesCount == this._startMovesCount)
                {
                    yield return 0;
                }
                else
                {
                    this.ProcessFirstMove();
                }
            }
            while (this.MovesCount > 0)
            {
                yield return 0;
            }
            ControlAssistant.LockInput();
            if (SessionAssistant.main == null)
            {
                AppUtils.LogToUnityServerWithLevel("[LevelLogic.MainRoutine] SessionAssistant.main == null");
            }
            else
            {
                yield return base.StartCoroutine(Utils.WaitFor(new Func<bool>(SessionAssistant.main.CanIFinish), 0.5f));
                if (((CollectLevelLogic)this).Collecting == null)
                {
                    AppUtils.LogToUnityServerWithLevel("[LevelLogic.MainRoutine] IsComplete Error! collecting == null");
                }
                else
                {
                    if (!this.IsComplete)
                    {
                        // Moves are forced to 0 through the property so the HUD agrees, and the
                        // reference is dropped because this routine is about to end.
                        this.MovesCount = 0;
                        this._failsCount++;
                        this._mainRoutineRef = null;
                        base.StartCoroutine(this.NoMovesRoutine());
                        yield break;
                    }
                    yield break;
                }
            }
            yield break;
        }

        /// <summary>
        /// Uses the same first-move detection as MainRoutine. It then takes 0.1 s off TimeLeft
        /// every 0.1 s, but only while SessionAssistant.IsPlaying, so paused time does not count;
        /// 60 s takes about 600 ticks. When time runs out it locks input, waits for CanIFinish, and
        /// for an incomplete level counts a fail and starts NoTimeRoutine.
        /// </summary>
        protected virtual IEnumerator TimerRoutine()
        {
            while (!this.IsFirstMoveMaked)
            {
                if (this._movesCount == this._startMovesCount)
                {
                    yield return 0;
                }
                else
                {
                    this.ProcessFirstMove();
                }
            }
            if (SessionAssistant.main == null)
            {
                AppUtils.LogToUnityServerWithLevel("[LevelLogic.TimerRoutine] SessionAssistant.main == null");
            }
            else
            {
                WaitForSeconds wait_100 = new WaitForSeconds(0.1f);
                while (this.TimeLeft > 0f)
                {
                    if (SessionAssistant.IsPlaying)
                    {
                        this.TimeLeft -= 0.1f;
                    }
                    yield return wait_100;
                }
                ControlAssistant.LockInput();
                yield return base.StartCoroutine(Utils.WaitFor(new Func<bool>(SessionAssistant.main.CanIFinish), 0.5f));
                if (((CollectLevelLogic)this).Collecting == null)
                {
                    AppUtils.LogToUnityServerWithLevel("[LevelLogic.TimerRoutine] IsComplete Error! collecting == null");
                }
                else
                {
                    if (!this.IsComplete)
                    {
                        this._timeLeft = 0f;
                        this._failsCount++;
                        this._timerRoutineRef = null;
                        base.StartCoroutine(this.NoTimeRoutine());
                        yield break;
                    }
                    yield break;
                }
            }
            yield break;
        }

        /// <summary>
        /// Needs collect-panel slot 14, the slot the finish routines use for coins, and does
        /// nothing when the HUD has no position for it or the transform is missing. Each coin flies
        /// separately, and AddCollectSlotValue credits 1 coin when that coin's flight ends.
        /// </summary>
        private void CollectCoinsFromBombs(Transform trans, int coinsCount)
        {
            if (trans == null)
            {
                return;
            }
            Vector3? slotPos = MonoSingleton<HUDController>.Instance.GetCollectPanelSlotPos(14);
            if (slotPos.HasValue)
            {
                for (int i = 0; i < coinsCount; i++)
                {
                    GameObject coin = MonoSingleton<PoolManager>.Instance.FlyCoin_Pool.GetObject().Spawn(null, trans.position).gameObject;
                    FlyAnimation flyAnimation = coin.GetComponent<FlyAnimation>();
                    float flyDuration = flyAnimation.FlyTo(slotPos.Value, 1f, 1f, null);
                    base.StartCoroutine(this.AddCollectSlotValue(coin, 14, 1, flyDuration));
                }
            }
        }

        /// <summary>
        /// Flies count particles to the energy bar, each despawned 0.5 s after it lands. It waits
        /// for the longest flight, at least 0.5 s, and then for any rainbow spending to end before
        /// crediting. The total is capped at capacity, so with capacity 10 and 8 stored, +3 gives
        /// 10 and the extra 1 is lost. A full bar resets to 0 and starts SpentEnergyRoutine.
        /// </summary>
        private IEnumerator CollectEnergyFromBombs(Transform trans, int count, int energy)
        {
            if (trans == null)
            {
                yield break;
            }
            ParticleSystem rainbow = MonoSingleton<HUDController>.Instance.GetEnergyBar().bubblesPS;
            Vector3 slotPos = rainbow.transform.position;
            float maxDuration = 0.5f;
            for (int i = 0; i < count; i++)
            {
                EffectBase effect = MonoSingleton<PoolManager>.Instance.FlyEnergy_Pool.GetObject().Spawn(null, trans.position);
                float flyDuration = effect.GetComponent<FlyAnimation>().FlyTo(slotPos, 1f, 1f, null);
                if (flyDuration > maxDuration)
                {
                    maxDuration = flyDuration;
                }
                effect.Invoke("Despawn", flyDuration + 0.5f);
            }
            yield return new WaitForSeconds(maxDuration);
            while (this._spendingEnergy)
            {
                yield return 0;
            }
            AudioAssistant.Shot("FlaskFill", 0f);
            this._energy = Mathf.Min(this._maxEnergyForRainbow, this._energy + energy);
            MonoSingleton<HUDController>.Instance.SetScore(this._energy, (float)this._energy / (float)this._maxEnergyForRainbow);
            if (this._energy == this._maxEnergyForRainbow)
            {
                this._energy = 0;
                base.StartCoroutine(this.SpentEnergyRoutine());
                this.AnalyticsCollector.OnEnergyCollected();
            }
        }

        /// <summary>
        /// After the flight delay it adds count to both the coin and bomb tallies and shows the
        /// coin total in the slot. The flying object goes back to its pool when it is poolable and
        /// is destroyed otherwise.
        /// </summary>
        private IEnumerator AddCollectSlotValue(GameObject go, int slotId, int count, float delay)
        {
            WaitForSeconds wait = new WaitForSeconds(delay);
            yield return wait;
            this._collectedCoinsCount += count;
            this._collectedBombsCount += count;
            AudioAssistant.Shot("CoinsAdd", 0f);
            MonoSingleton<HUDController>.Instance.SetCollectPanelSlotData(slotId, this._collectedCoinsCount);
            IUnityPoolable poolable = go.GetComponent<IUnityPoolable>();
            if (poolable != null)
            {
                poolable.Despawn();
            }
            else
            {
                UnityEngine.Object.Destroy(go);
            }
        }

        public void CheckComplete()
        {
            this.TryFinishLevel();
        }

        /// <summary>
        /// Waits until the session allows waiting, pauses it, and reports the failure to the finish
        /// handler.
        /// </summary>
        protected virtual IEnumerator NoMovesRoutine()
        {
            while (!SessionAssistant.main.CanIWait())
            {
                yield return 0;
            }
            SessionAssistant.main.PauseSession();
            this._finishHandler.OnLevelWasFailed();
            yield break;
        }

        /// <summary>
        /// Unlike the moves case, time running out opens the TimeUp window instead of notifying the
        /// finish handler.
        /// </summary>
        protected virtual IEnumerator NoTimeRoutine()
        {
            while (!SessionAssistant.main.CanIWait())
            {
                yield return 0;
            }
            SessionAssistant.main.PauseSession();
            UIBaseWindow window = UIMainController.Instance.GetWindow("TimeUp");
            window.OpenWindow();
            yield break;
        }

        /// <summary>
        /// Acts only for a complete, not yet finished level. FinishLevelRoutine sets _finished
        /// before its first yield, inside StartCoroutine, so a second call right after this one is
        /// already turned away.
        /// </summary>
        protected void TryFinishLevel()
        {
            if (this.IsComplete && !this.IsFinished)
            {
                UIMatch3FUEAnimationWindow window = UIMainController.Instance.GetWindow<UIMatch3FUEAnimationWindow>("Match3FUEAnimationPopUp");
                if (window != null && window.CurrentState == UIBaseWindow.WindowState.Open)
                {
                    window.CloseWindow();
                }
                ControlAssistant.LockInput();
                base.StartCoroutine(this.FinishLevelRoutine());
            }
        }

        /// <summary>
        /// Runs the win sequence. It marks the level finished and records the level end. When the
        /// handler grants a reward, it seeds the coin tally with the completion reward and stops
        /// the session routine. In moves sessions it also shows the win text, converts leftover
        /// moves to coins and detonates remaining powerups. It then hides the field, ends the
        /// session and reports the results.
        /// </summary>
        private IEnumerator FinishLevelRoutine()
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.LogError("FinishLevelRoutine");
                if (this._finishHandler == null)
                {
                    Debug.LogError("_finish Handler is null!");
                }
                if (this._mainRoutineRef == null)
                {
                    Debug.LogError("_mainRoutineRef is null!");
                }
                if (SessionAssistant.main == null)
                {
                    Debug.LogError("SessionAssistant.main is null!");
                }
            }
            if (this._finished)
            {
                yield break;
            }
            this._finished = true;
            AppUtils.EnableScreenSleep(false);
            this.AnalyticsCollector.CacheMovesCount();
            FUEController.StopTutor();
            if (this.__debugMode)
            {
                yield break;
            }
            if (this._finishHandler.CheckLevelWasStarted)
            {
                if (LevelLoadController.SequenceMode == LevelSequenceMod.DailyChallangeMode)
                {
                    MonoSingleton<GameController>.Instance.DailyChallenges.StartMatch3Level(false);
                }
                MonoSingleton<GameController>.Instance.Match3LevelStarted(false);
                MonoSingleton<StorageController>.Instance.SaveAll(true);
            }
            if (this._finishHandler.RewardForLevelComplete)
            {
                // The tally restarts at the reward and the bomb tally at 0, so coins from
                // end-of-level explosions, credited through CollectEnergy while IsComplete holds,
                // land in both.
                this._collectedCoinsCount = this._rewardForLevelComplete;
                this._collectedBombsCount = 0;
                MonoSingleton<HUDController>.Instance.ResetProgress();
                yield return new WaitForSeconds(0.2f);
                MonoSingleton<HUDController>.Instance.ProgressPanel.particle.Play();
                yield return new WaitForSeconds(0.3f);
                MonoSingleton<HUDController>.Instance.AddSlotToCollectPanel(14);
                MonoSingleton<HUDController>.Instance.SetCollectPanelSlotData(14, this._collectedCoinsCount);
                yield return new WaitForEndOfFrame();
                if (this._timerSession)
                {
                    base.StopCoroutine(this._timerRoutineRef);
                    this._timerRoutineRef = null;
                }
                else
                {
                    base.StopCoroutine(this._mainRoutineRef);
                    this._mainRoutineRef = null;
                    UIMatch3Window match3UIWindow = UIMainController.Instance.GetWindow<UIMatch3Window>("Match3Window");
                    bool isTextShowing = true;
                    // The callback's argument reports whether the text is still showing; the loop
                    // below waits until it reports false.
                    match3UIWindow.ShowWinText(2f, delegate (bool x)
                    {
                        isTextShowing = x;
                    });
                    while (isTextShowing)
                    {
                        yield return 0;
                    }
                    bool isCoinAnimPlaying = false;
                    if (this._movesCount > 0)
                    {
                        isCoinAnimPlaying = true;
                        int prevCoinsValue = 0;
                        UIFlyingAnimParams uiflyingAnimParams = new UIFlyingAnimParams();
                        uiflyingAnimParams.startPoint = MonoSingleton<HUDController>.Instance.ProgressPanel.movesCountRoot.position;
                        uiflyingAnimParams.startWorldRect = MonoSingleton<HUDController>.Instance.ProgressPanel.movesCountRoot.GetWorldRect(MonoSingleton<FieldCamera>.Instance.m3CanvasRect.localScale);
                        uiflyingAnimParams.endPoint = MonoSingleton<HUDController>.Instance.ProgressPanel.GetSlot(14).endPointForAnim.position;
                        uiflyingAnimParams.endWorldRect = MonoSingleton<HUDController>.Instance.ProgressPanel.GetSlot(14).endPointForAnim.GetWorldRect(MonoSingleton<FieldCamera>.Instance.m3CanvasRect.localScale);
                        uiflyingAnimParams.callback = delegate ()
                        {
                            isCoinAnimPlaying = false;
                        };
                        // The argument is treated as a running total. With reward 50 and 5 moves
                        // left, calls with 1 to 5 raise the coins to 51 through 55 while the moves
                        // display counts down to 0.
                        uiflyingAnimParams.endFlyingItem = delegate (int x)
                        {
                            MonoSingleton<HUDController>.Instance.ProgressPanel.SetMovesCount(this._movesCount - x);
                            this._collectedCoinsCount += x - prevCoinsValue;
                            prevCoinsValue = x;
                            AudioAssistant.Shot("CoinsAdd", 0f);
                            MonoSingleton<HUDController>.Instance.SetCollectPanelSlotData(14, this._collectedCoinsCount);
                        };
                        uiflyingAnimParams.flyingAnimType = FlyingElementAnimType.M3Arc;
                        uiflyingAnimParams.totalRewardCount = this._movesCount;
                        uiflyingAnimParams.delayStep = 0.2f;
                        UIFlyingAnimParams data = uiflyingAnimParams;
                        match3UIWindow.AnimController.PlayCoinsAnimation(data);
                    }
                    AnimationAssistant.main.DisableMatchingBombs();
                    // The powerup collapse starts before the coin wait so both play together; the
                    // routine waits for the coins and then for the collapse.
                    Coroutine collectBombs = base.StartCoroutine(this.CollapseAllPowerups());
                    while (isCoinAnimPlaying)
                    {
                        yield return 0;
                    }
                    yield return collectBombs;
                }
                while (!SessionAssistant.main.CanIWait())
                {
                    yield return 0;
                }
            }
            // Waits for all pending board processing, then pauses 1 s before the field is hidden.
            while (SessionAssistant.main.processing > 0)
            {
                yield return 0;
            }
            yield return new WaitForSeconds(1f);
            SessionAssistant.main.isPlaying = false;
            yield return base.StartCoroutine(MonoSingleton<FieldCamera>.Instance.HideFieldRoutine());
            SessionAssistant.main.EndSession();
            // Bonus coins are the total minus the completion reward; the bomb tally and tournament
            // points are passed as they stand.
            LevelFinishData levelFinishData = new LevelFinishData(this.CurrLevelId, this._rewardForLevelComplete, this._collectedCoinsCount - this._rewardForLevelComplete, this._collectedBombsCount, this._collectedCoinsCount, this.IsTimerSession, this.TournamentPoints);
            this._finishHandler.OnLevelWasFinished(levelFinishData);
            AppUtils.EnableScreenSleep(true);
            yield break;
        }

        /// <summary>
        /// Finishes at once without animations, using the same _finished guard as
        /// FinishLevelRoutine. The coin total is the reward plus any moves left in a moves session,
        /// and no powerups are detonated. The reward and the total are clamped to 0..100 after the
        /// HUD shows the unclamped total, and tournament points are set to 100. With reward 50 and
        /// 70 moves left, 120 becomes 100 and the bonus is 50.
        /// </summary>
        public IEnumerator ForceFinishLevel()
        {
            if (this._finished)
            {
                yield break;
            }
            this._finished = true;
            this.AnalyticsCollector.CacheMovesCount();
            FUEController.StopTutor();
            ControlAssistant.LockInput();
            MonoSingleton<HUDController>.Instance.DisableBoosterPanel();
            if (this._finishHandler.CheckLevelWasStarted)
            {
                if (LevelLoadController.SequenceMode == LevelSequenceMod.DailyChallangeMode)
                {
                    MonoSingleton<GameController>.Instance.DailyChallenges.StartMatch3Level(false);
                }
                MonoSingleton<GameController>.Instance.Match3LevelStarted(false);
                MonoSingleton<StorageController>.Instance.SaveAll(true);
            }
            if (this._finishHandler.RewardForLevelComplete)
            {
                this._collectedCoinsCount = this._rewardForLevelComplete + (this._timerSession ? 0 : this._movesCount);
                MonoSingleton<HUDController>.Instance.ResetProgress();
                MonoSingleton<HUDController>.Instance.AddSlotToCollectPanel(14);
                MonoSingleton<HUDController>.Instance.SetCollectPanelSlotData(14, this._collectedCoinsCount);
                if (this._timerSession)
                {
                    base.StopCoroutine(this._timerRoutineRef);
                    this._timerRoutineRef = null;
                }
                else
                {
                    base.StopCoroutine(this._mainRoutineRef);
                    this._mainRoutineRef = null;
                }
                while (!SessionAssistant.main.CanIWait())
                {
                    yield return 0;
                }
            }
            SessionAssistant.main.isPlaying = false;
            yield return base.StartCoroutine(MonoSingleton<FieldCamera>.Instance.HideFieldRoutine());
            SessionAssistant.main.EndSession();
            this._rewardForLevelComplete = Mathf.Clamp(this._rewardForLevelComplete, 0, 100);
            this._collectedCoinsCount = Mathf.Clamp(this._collectedCoinsCount, 0, 100);
            this._tournamentPoints = 100;
            LevelFinishData levelFinishData = new LevelFinishData(this.CurrLevelId, this._rewardForLevelComplete, this._collectedCoinsCount - this._rewardForLevelComplete, this._collectedBombsCount, this._collectedCoinsCount, this.IsTimerSession, this.TournamentPoints);
            this._finishHandler.OnLevelWasFinished(levelFinishData);
            AppUtils.EnableScreenSleep(true);
            yield break;
        }

        /// <summary>
        /// Detonates existing powerups first, then spends moves in batches of up to six. Each move
        /// lowers MovesCount, and a random replaceable slot, if any, gets powerup 0 or 1 with 0.1 s
        /// between them. After a 1.1 s pause the batch is detonated, so 14 moves run as batches of
        /// 6, 6 and 2. A move with no free slot is still spent.
        /// </summary>
        protected virtual IEnumerator ConvertLastMovesToPowerups()
        {
            yield return base.StartCoroutine(this.CollapseAllPowerups());
            int count = 0;
            WaitForSeconds wait_100 = new WaitForSeconds(0.1f);
            while (this.MovesCount > 0)
            {
                count = Mathf.Min(this.MovesCount, 6);
                while (count > 0)
                {
                    count--;
                    this.MovesCount--;
                    Slot slot = FieldAssistant.main.GetRandomSlotToReplaceChip(true, false);
                    if (slot)
                    {
                        AudioAssistant.Shot("CreateBomb", 0f);
                        MonoSingleton<PoolManager>.Instance.BombAppearEffect_Pool.GetObject().Spawn(null, slot.transform.position);
                        FieldAssistant.main.AddPowerupWithDelay(slot.x, slot.y, UnityEngine.Random.Range(0, 2), 0f);
                    }
                    yield return wait_100;
                }
                yield return new WaitForSeconds(1.1f);
                yield return base.StartCoroutine(this.CollapseAllPowerups());
            }
            yield break;
        }

        /// <summary>
        /// Truncates the time to whole seconds and spends 5 s per powerup, in batches of up to six.
        /// 37.8 s becomes 37; the first batch of 6 brings it to 7, and the next batch of
        /// CeilToInt(7 / 5) = 2 brings it to 2 and then 0. Each powerup appears halfway through its
        /// spawn effect.
        /// </summary>
        protected virtual IEnumerator ConvertLeftTimeToPowerups()
        {
            yield return base.StartCoroutine(this.CollapseAllPowerups());
            int count = 0;
            WaitForSeconds wait_100 = new WaitForSeconds(0.1f);
            this.TimeLeft = (float)((int)this.TimeLeft);
            while (this.TimeLeft > 0f)
            {
                count = Mathf.Min(Mathf.CeilToInt(this.TimeLeft / 5f), 6);
                while (count > 0)
                {
                    count--;
                    this.TimeLeft = Mathf.Max(0f, this.TimeLeft - 5f);
                    if (this.TimeLeft < 1f)
                    {
                        this.TimeLeft = 0f;
                    }
                    Slot slot = FieldAssistant.main.GetRandomSlotToReplaceChip(true, false);
                    if (slot)
                    {
                        AudioAssistant.Shot("CreateBomb", 0f);
                        EffectBase effectBase = MonoSingleton<PoolManager>.Instance.BombAppearEffect_Pool.GetObject().Spawn(null, slot.transform.position);
                        FieldAssistant.main.AddPowerupWithDelay(slot.x, slot.y, UnityEngine.Random.Range(0, 2), effectBase.GetActualDuration() / 2f);
                    }
                    yield return wait_100;
                }
                yield return new WaitForSeconds(1.1f);
                yield return base.StartCoroutine(this.CollapseAllPowerups());
            }
            yield break;
        }

        /// <summary>
        /// Waits for a quiet board, gathers rainbows then bombs, and triggers them one by one, 0.2
        /// s apart. Entries destroyed in the meantime are skipped. The comparator answers at
        /// random, so the detonation order varies between runs.
        /// </summary>
        protected virtual IEnumerator CollapseAllPowerups()
        {
            while (!SessionAssistant.main.CanIWait())
            {
                yield return 0;
            }
            List<Chip> bombsAndRainbows = this.FindRainbows();
            bombsAndRainbows.AddRange(this.FindBombs());
            SessionAssistant.EventCount++;
            bombsAndRainbows.Sort(delegate (Chip a, Chip b)
            {
                return (!(UnityEngine.Random.value > 0.5f)) ? 0 : 1;
            });
            // End-of-level explosions earn tournament points at 1.5 times the rate; the value
            // stays until the next Initialize.
            this._tPointsMultiplier = 1.5f;
            int i = 0;
            while (i < bombsAndRainbows.Count)
            {
                if (bombsAndRainbows[i])
                {
                    // Clears the destroy lock so the chip can be removed here.
                    bombsAndRainbows[i].lockDestroy = false;
                    if (bombsAndRainbows[i].powerup == Chip.PowerupType.Rainbow)
                    {
                        Rainbow rainbow = bombsAndRainbows[i].GetComponent<Rainbow>();
                        if (rainbow != null)
                        {
                            // A rainbow is detached from its slot first, and one frame later its
                            // energy goes through SessionAssistant.logic. After a one-second pause
                            // the crush sound plays and it returns to the pool.
                            bombsAndRainbows[i].destroing = true;
                            bombsAndRainbows[i].ParentRemove();
                            yield return 0;
                            MonoSingleton<PoolManager>.Instance.RainbowCrushEffect_Pool.GetObject().Spawn(null, rainbow.transform.position);
                            SessionAssistant.logic.CollectEnergy(1, rainbow);
                            yield return new WaitForSeconds(1f);
                            AudioAssistant.Shot("RainbowCrush", 0f);
                            rainbow.Despawn();
                        }
                    }
                    else
                    {
                        bombsAndRainbows[i].DestroyChip();
                    }
                    yield return new WaitForSeconds(0.2f);
                }
                i++;
            }
            while (!SessionAssistant.main.CanIWait())
            {
                yield return 0;
            }
            yield break;
        }

        /// <summary>
        /// Returns the chip of every bomb still alive in FieldAssistant.main.allBombs, skipping
        /// destroyed entries; FindRainbows does the same for rainbows.
        /// </summary>
        public List<Chip> FindBombs()
        {
            List<Chip> list = new List<Chip>();
            foreach (Bomb bomb in FieldAssistant.main.allBombs)
            {
                if (bomb)
                {
                    list.Add(bomb.GetChip());
                }
            }
            return list;
        }

        public List<Chip> FindRainbows()
        {
            List<Chip> list = new List<Chip>();
            foreach (Rainbow rainbow in FieldAssistant.main.allRainbows)
            {
                if (rainbow)
                {
                    list.Add(rainbow.GetChip());
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the first mini logic of type T, or null when none was created for this level.
        /// </summary>
        public T GetMiniLogic<T>() where T : LevelMiniLogic
        {
            return this._miniLogics.Find((LevelMiniLogic x) => x is T) as T;
        }

        protected int GetStarsCount()
        {
            return 1;
        }

        /// <summary>
        /// Scales moves plus powerups by a random factor from 1.2 to 2 and rounds, so 10 moves and
        /// 5 powerups give between 18 and 30 coins.
        /// </summary>
        protected int GetCoinsCount(int movesCount, int powerupCount)
        {
            return Mathf.RoundToInt((float)(movesCount + powerupCount) * UnityEngine.Random.Range(1.2f, 2f));
        }

        /// <summary>
        /// Adds the points once and plays their animation from startPos; with x3 set, the window
        /// also runs its x3 handling for the same points.
        /// </summary>
        public void AddTournamentPoints(int points, Vector3 startPos, bool x3)
        {
            this._tournamentPoints += points;
            UIMatch3Window window = UIMainController.Instance.GetWindow<UIMatch3Window>("Match3Window");
            window.PlayTournamentPointsAnim(points, startPos, x3);
            if (x3)
            {
                window.ProcessX3TPoints(points, 0.5f);
            }
        }
    }
}
