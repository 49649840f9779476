/*
 * Runs the thief chip. When a match happens next to it, ThieveChipsRoutine moves it into an empty
 * or free slot that touches pieces of its target kind, plays the theft animation, and then hides
 * those neighbouring pieces. The theft is chosen by FindSlotsForNextAction and finished by
 * CollectNearChips. A shared list of selected slots stops two thieves from taking the same slot.
 * UpdateFrame plays sprite-sheet states chosen by ChangeState. A hit from DestroyChipFunction
 * stuns the thief and takes one life. When the last life goes, the chip is removed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public sealed class Cat : ChipBehaviour
    {
        public static bool Pause = false;
        private const string BEGIN_STATE = "Begin";
        private const string END_STATE = "End";
        private const string IDLE_STATE = "Idle";
        private const string STAN_STATE = "Stan";
        private const string STAN_OFF_STATE = "StanOff";
        private const string THIEVE_STATE = "Thieve";

        [Space(5)]
        public int behType = 1;
        public int livesCount = 1;
        /// <summary>
        /// How many moves a stun lasts before Update returns the thief to Idle.
        /// </summary>
        public int stanMovesCount = 1;
        public SpriteRenderer Sr;
        public SpriteCollection AnimSprites;
        /// <summary>
        /// Asset name looked up in the "uibundle" bundle when AnimSprites is not assigned in the
        /// inspector.
        /// </summary>
        [SerializeField] string _catAnimSprites;
        Sprite[] _frames;

        string _state = string.Empty;
        string _nextState = string.Empty;
        int _collectId = -1;

        Chip _chip;

        int _frameNum;
        int _framesCount;
        float _timeline;

        bool _animate;
        bool _loop;
        bool _stan;

        /// <summary>
        /// EventCount when the thief was created or last hit. DestroyChipFunction ignores any hit
        /// in that same event, so one event costs at most one life.
        /// </summary>
        int _birth;

        /// <summary>
        /// MovesCount at the moment the stun began.
        /// </summary>
        int _stanOnMovesCount;

        string _collectChipType;

        /// <summary>
        /// Update uses this to react only once per change of MovesCount.
        /// </summary>
        int _lastMovesCount;

        /// <summary>
        /// Non-null while a theft is running. ProcessMatchNear starts no second theft until every
        /// exit path of ThieveChipsRoutine clears it.
        /// </summary>
        Coroutine _thieveCoroutineRef;

        /// <summary>
        /// Slot reserved by the running theft while the session counters are raised, else null.
        /// </summary>
        Slot _reservedSlot;

        void Awake()
        {
            if (!Sr)
            {
                Sr = GetComponentInChildren<SpriteRenderer>();
            }

            if (AnimSprites == null)
            {
                AnimSprites = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<SpriteCollection>("uibundle", _catAnimSprites, true);
            }

            // The thief is never swapped, matched, replaced or pulled by gravity. Its destruction
            // is handled only by its own lives logic.
            _chip = GetComponent<Chip>();
            _chip.friable = true;
            _chip.lockSwap = true;
            _chip.lockMatch = true;
            _chip.lockDestroy = true;
            _chip.lockReplace = true;
            _chip.lockGravity = true;

            // Every match beside the chip calls back into ProcessMatchNear.
            _chip.onMatchNear = ProcessMatchNear;

            // Stops a hit in the creation event from costing a life.
            _birth = SessionAssistant.EventCount;

            FieldAssistant.main.CacheItem(this);

            ChangeState(IDLE_STATE);
        }

        void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        void Update()
        {
            // Acts only when the move count has changed, moves remain and the level is not
            // finished.
            if (_lastMovesCount != SessionAssistant.MovesCount && SessionAssistant.MovesCount > 0 && !SessionAssistant.logic.IsFinished)
            {
                // The stun ends once enough moves have passed. Example: stunned at 20 moves left
                // with stanMovesCount 1; at 19, 20 - 19 = 1 ≥ 1, so the thief goes back to Idle.
                if (_stan && _stanOnMovesCount - SessionAssistant.MovesCount >= stanMovesCount)
                {
                    _stan = false;
                    ChangeState(IDLE_STATE);
                }

                _lastMovesCount = SessionAssistant.MovesCount;
            }

            UpdateFrame();
        }

        public override Chip GetChip() => _chip;

        /// <summary>
        /// Example: behType 1..6 gives _collectId 0..5, 7 gives 6, 8 gives 8 and 9 targets chipType
        /// "Lizard". Other values leave both targets unset, so FindSlotsForNextAction finds
        /// nothing.
        /// </summary>
        public void Initialize()
        {
            if (behType <= 6)
            {
                _collectId = behType - 1;
            }
            else if (behType == 7)
            {
                _collectId = 6;
            }
            else if (behType == 8)
            {
                _collectId = 8;
            }
            else if (behType == 9)
            {
                _collectChipType = "Lizard";
            }
        }

        void ChangeState(string state, string nextState = "")
        {
            // _nextState is stored before the same-state early return, so asking again for the
            // current state still replaces the follow-up state.
            _nextState = nextState;
            if (_state == state)
                return;
            _state = state;

            // Only Idle and Stan loop. Every other state plays once and then hands over to
            // _nextState.
            _loop = (_state == IDLE_STATE || _state == STAN_STATE);

            _frames = AnimSprites.GetSpriteGroup(state).sprites;

            _framesCount = _frames.Length;
            _frameNum = 0;
            _timeline = 0;
            _animate = true;
        }

        void UpdateFrame()
        {
            if (_animate)
            {
                // Advances at 30 frames per second of game time.
                _timeline += Time.deltaTime * 30;
                if (_frameNum == (int)_timeline)
                    return;

                _frameNum = (int)_timeline;
                if (_frameNum >= _framesCount)
                {
                    if (_loop)
                    {
                        // Wraps back toward the start. Example: with 10 frames and a timeline of
                        // 10.2, the timeline becomes 0.2 and frame 0 is shown.
                        _timeline -= _framesCount;
                        _frameNum = 0;
                    }
                    else
                    {
                        // A one-shot state stays on its last frame and then moves on. This switch
                        // is what ends the wait in ThieveChipsRoutine.
                        _frameNum = _framesCount - 1;
                        _animate = false;
                        OnEndFrames();
                    }
                }

                Sr.sprite = _frames[_frameNum];
            }
        }

        void OnEndFrames()
        {
            if (_nextState != string.Empty)
            {
                ChangeState(_nextState);
            }
        }

        bool ProcessMatchNear(int nearId)
        {
            // A stunned thief or one already stealing ignores the match. The callback always
            // returns true.
            if (_stan)
            {
                return true;
            }

            if (_thieveCoroutineRef != null)
            {
                return true;
            }

            _thieveCoroutineRef = StartCoroutine(ThieveChipsRoutine());

            return true;
        }

        IEnumerator ThieveChipsRoutine()
        {
            // Waits until the session lets other actions run.
            yield return StartCoroutine(Utils.WaitFor(SessionAssistant.main.CanIWait));

            if (SessionAssistant.MovesCount <= 0)
            {
                _thieveCoroutineRef = null;
                yield break;
            }

            // The list is shared by every behaviour of this type. Adding the chosen slot reserves
            // it against other thieves until the theft ends.
            List<Slot> globalSelSlots = SessionAssistant.GetSelectedSlots(GetType());
            Slot slot = FindSlotsForNextAction(globalSelSlots);
            if (slot == null)
            {
                _thieveCoroutineRef = null;
                yield break;
            }

            globalSelSlots.Add(slot);
            _reservedSlot = slot;

            // These counters keep the session busy during the theft. Every exit after this point
            // must decrement both.
            SessionAssistant.main.animate++;
            SessionAssistant.main.matching++;

            _chip.PlayAnimation("FadeOut", false);
            yield return new WaitWhile(() => _chip.AnimationIsPlaying);

            // The board may have changed during the fade. If the target now holds a chip that
            // cannot be replaced, the theft is undone.
            if (slot.GetChip() && slot.GetChip().lockReplace)
            {
                SessionAssistant.main.animate--;
                SessionAssistant.main.matching--;
                globalSelSlots.Remove(slot);
                _reservedSlot = null;
                _thieveCoroutineRef = null;
                yield break;
            }

            // Frees the old slot and lets pieces fall into it. Any chip in the target is hidden
            // and the target's gravity is turned off, so the thief stays put.
            Slot parentSlot = _chip.parentSlot.slot;
            parentSlot.gravity = true;
            _chip.ParentRemove();

            if (slot.GetChip())
            {
                slot.GetChip().HideChip();
            }

            slot.gravity = false;
            slot.SetChip(_chip);

            transform.position = slot.transform.position;

            // Recomputes gravity after the slots changed.
            SlotGravity.Reshading();

            _chip.PlayAnimation("FadeIn", false);
            yield return new WaitWhile(() => _chip.AnimationIsPlaying);

            ChangeState(THIEVE_STATE, IDLE_STATE);

            // The THIEVE_STATE state is left only when its frames end, or when a stun replaces it.
            yield return new WaitWhile(() => { return _state == THIEVE_STATE; });

            CollectNearChips(slot);

            SessionAssistant.main.animate--;
            SessionAssistant.main.matching--;

            globalSelSlots.Remove(slot);
            _reservedSlot = null;

            _thieveCoroutineRef = null;
        }

        /// <summary>
        /// Scans allSlots in order and stops at the first unlocked slot, not reserved in exceptList,
        /// whose own chip is neither the target kind nor replace-locked and that has a target piece
        /// around it. The list therefore holds at most one slot. If no slot fits, the result is null.
        /// </summary>
        Slot FindSlotsForNextAction(List<Slot> exceptList)
        {
            List<Slot> slots = new List<Slot>();

            if (_collectId != -1)
            {
                foreach (Slot slot in FieldAssistant.main.allSlots)
                {
                    if (FieldAssistant.main.IsSlotLocked(slot) || exceptList.Contains(slot))
                    {
                        continue;
                    }

                    if (slot.GetChip())
                    {
                        if (slot.GetChip().id == _collectId || slot.GetChip().lockReplace)
                        {
                            continue;
                        }
                    }

                    Slot collectSlot = FieldAssistant.main.GetSlotAround(slot, (x) => x.GetChip() && x.GetChip().id == _collectId && !FieldAssistant.main.IsSlotLocked(x, false));
                    if (collectSlot != null)
                    {
                        slots.Add(slot);
                        break;
                    }
                }
            }
            else if (!string.IsNullOrEmpty(_collectChipType))
            {
                foreach (Slot slot in FieldAssistant.main.allSlots)
                {
                    if (FieldAssistant.main.IsSlotLocked(slot) || exceptList.Contains(slot))
                    {
                        continue;
                    }

                    if (slot.GetChip())
                    {
                        if (slot.GetChip().chipType == _collectChipType || slot.GetChip().lockReplace)
                        {
                            continue;
                        }
                    }

                    Slot collectSlot = FieldAssistant.main.GetSlotAround(slot, (x) => x.GetChip() && x.GetChip().chipType == _collectChipType && !FieldAssistant.main.IsSlotLocked(x, false));
                    if (collectSlot != null)
                    {
                        slots.Add(slot);
                        break;
                    }
                }
            }

            // Removes slots already reserved by other thieves. The loop walks backward so that
            // RemoveAt does not skip items.
            if (exceptList.Count > 0)
            {
                if (slots.Count > 0)
                {
                    for (int i = slots.Count - 1; i >= 0; --i)
                    {
                        if (exceptList.Contains(slots[i]))
                        {
                            slots.RemoveAt(i);
                        }
                    }
                }
            }

            if (slots.Count > 0)
            {
                return slots[UnityEngine.Random.Range(0, slots.Count)];
            }

            return null;
        }

        /// <summary>
        /// Hides every target-kind piece around the slot, unless its slot is locked (checked with
        /// false as the second argument).
        /// </summary>
        void CollectNearChips(Slot slot)
        {
            if (_collectId != -1)
            {
                FieldAssistant.main.ApplySlotsAround(slot, (x) => {
                    if (x.GetChip() && x.GetChip().id == _collectId && !FieldAssistant.main.IsSlotLocked(x, false))
                    {
                        x.GetChip().HideChip();
                    }
                });
            }
            else if (!string.IsNullOrEmpty(_collectChipType))
            {
                FieldAssistant.main.ApplySlotsAround(slot, (x) => {
                    if (x.GetChip() && x.GetChip().chipType == _collectChipType && !FieldAssistant.main.IsSlotLocked(x, false))
                    {
                        x.GetChip().HideChip();
                    }
                });
            }
        }

        private IEnumerator DestroyChipFunction()
        {
            // The engine's destruction is cancelled, so a hit only costs a life and the chip is
            // never removed directly.
            _chip.destroing = false;
            _chip.collapseToPowerup = false;

            // A hit in the same event as the last one, or on a thief with no lives left, does
            // nothing.
            if(_birth == SessionAssistant.EventCount || livesCount <= 0)
            {
                yield break;
            }

            _birth = SessionAssistant.EventCount;

            ChangeState(STAN_STATE);
            AudioAssistant.Shot("ChipCrush", 0.0f);
            _stan = true;
            _stanOnMovesCount = SessionAssistant.MovesCount;
            livesCount--;
            // On the last life the thief leaves its slot, gravity refills that slot, and the
            // object is destroyed after its fade-out.
            if (livesCount == 0)
            {
                if (_thieveCoroutineRef != null)
                {
                    StopCoroutine(_thieveCoroutineRef);
                    _thieveCoroutineRef = null;
                    if (_reservedSlot != null)
                    {
                        SessionAssistant.main.animate--;
                        SessionAssistant.main.matching--;
                        SessionAssistant.GetSelectedSlots(GetType()).Remove(_reservedSlot);
                        _reservedSlot = null;
                    }
                }
                _chip.destroing = true;
                _chip.parentSlot.slot.gravity = true;
                _chip.ParentRemove();
                SlotGravity.Reshading();
                _chip.PlayAnimation("FadeOut", false);
                yield return new WaitWhile(() => _chip.AnimationIsPlaying);
                Destroy(gameObject);
            }
        }
    }
}
