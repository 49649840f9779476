/*
 * Drives a mole obstacle that steals chips. When a match happens next to it, it fades out and
 * moves into a free slot beside a chip of its target kind. There it plays its thieve animation and
 * then hides every unlocked target chip among the eight neighbours. Each hit stuns it for
 * stanMovesCount moves and takes a life, and at zero lives it fades out and destroys itself. Its
 * sprite animation is stepped by hand from AnimSprites at 30 frames per second, and the switch to
 * nextState is what ends the wait after thieving. Initialize derives the target kind from behType,
 * as either a chip id or a chip type string.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public sealed class Mole : ChipBehaviour
    {
        private const string BEGIN_STATE = "Begin";
        private const string END_STATE = "End";
        private const string IDLE_STATE = "Idle";
        private const string STAN_STATE = "Stan";
        private const string STAN_OFF_STATE = "StanOff";
        private const string THIEVE_STATE = "Thieve";

        public SpriteRenderer Sr;

        /// <summary>
        /// Initialize maps this to the target: 1 to 6 become chip ids 0 to 5, 7 becomes 6, 8
        /// becomes 8 and 9 becomes chip type Lizard. Values above 9 leave no target, so
        /// FindSlotForNextAction never returns a slot.
        /// </summary>
        [Space(5)] public int behType = 1;
        public int livesCount = 1;
        public int stanMovesCount = 1;

        // sprites of the current animation
        public SpriteCollection AnimSprites;
        private Sprite[] _frames;
      
        private Chip _chip;

        private int _frameNum;
        private int _framesCount;
        private float _timeline;
        private bool _animate;
        private bool _loop;
        private bool _stan;
        /// <summary>
        /// This holds the event count at creation and later at the last hit, and
        /// DestroyChipFunction ignores hits that come in that same event.
        /// </summary>
        private int _birth;
        private int _stanOnMovesCount;
        private string _collectChipType;
        private string _state = string.Empty;
        private string _nextState = string.Empty;
        private int _collectId = -1;
        private int _lastMovesCount = 0;
        private Coroutine _thieveCoroutineRef;

        public static bool Pause = false;

        void Awake()
        {
            if (!Sr) Sr = GetComponentInChildren<SpriteRenderer>();
            _chip = GetComponent<Chip>();

            // These locks keep the mole out of swaps, matches, gravity, replacement and normal
            // destruction, while onMatchNear lets neighbouring matches start a theft.
            _chip.friable = true;
            _chip.lockSwap = true;
            _chip.lockMatch = true;
            _chip.lockDestroy = true;
            _chip.lockReplace = true;
            _chip.lockGravity = true;
            _chip.onMatchNear = ProcessMatchNear;

            _birth = SessionAssistant.EventCount;

            FieldAssistant.main.CacheItem(this);

            ChangeState(IDLE_STATE);
        }

        void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        private void Update()
        {
            // when chip is stunned - turn it on if MovesCount changed
            if (_lastMovesCount != SessionAssistant.MovesCount && SessionAssistant.MovesCount > 0 && !SessionAssistant.logic.IsFinished)
            {
                // The stun ends once MovesCount has fallen by at least stanMovesCount since the
                // hit. For example, after a hit at 20 with stanMovesCount 1, the mole wakes when
                // MovesCount reaches 19.
                if (_stan && (_stanOnMovesCount - SessionAssistant.MovesCount) >= stanMovesCount)
                {
                    _stan = false;
                    ChangeState(IDLE_STATE);
                }
                _lastMovesCount = SessionAssistant.MovesCount;
            }
            UpdateFrame();
        }

        public override Chip GetChip() { return _chip; }

        public void Initialize()
        {
            if (behType <= 6)
            {
                _collectId = behType - 1;
            }
            else if (behType == 7) // Vegetables
            {
                _collectId = 6;
            }
            else if (behType == 8) // Honey
            {
                _collectId = 8;
            }
            else if (behType == 9) // Lizard
            {
                _collectChipType = "Lizard";
            }
        }

        void ChangeState(string state, string nextState = "")
        {
            _nextState = nextState;

            // nextState is stored even when the state does not change, but re-entering the current
            // state does not restart its frames.
            if (_state == state) { return; }
            _state = state;

            // Only Idle and Stan loop, and every other state stops on its last frame and hands
            // over to nextState.
            _loop = _state == IDLE_STATE || _state == STAN_STATE;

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
                // _timeline counts frames at 30 per second, and the sprite changes only when its
                // whole-number part changes.
                _timeline += Time.deltaTime * 30; // real-time framerate is 30
                if (_frameNum == (int)_timeline) { return; }
                _frameNum = (int)_timeline;
                if (_frameNum >= _framesCount)
                {
                    if (_loop)
                    {
                        // A looping animation keeps the fractional overrun. With 10 frames, a
                        // timeline of 10.4 becomes 0.4 and shows frame 0.
                        _timeline -= _framesCount;
                        _frameNum = 0;
                    }
                    else
                    {
                        // A one-shot animation holds its last frame, stops, and calls OnEndFrames
                        // once.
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
            if (_nextState != string.Empty) { ChangeState(_nextState); }
        }

        bool ProcessMatchNear(int nearId)
        {
            // The method always returns true, and a stunned mole or one already thieving starts no
            // new routine.
            if (_stan) { return true; }
            if (_thieveCoroutineRef != null) { return true; }
            _thieveCoroutineRef = StartCoroutine(ThieveChipsRoutine());
            return true;
        }

        System.Collections.IEnumerator ThieveChipsRoutine()
        {
            yield return StartCoroutine(Utils.WaitFor(SessionAssistant.main.CanIWait, 0.2f));
            // Every early exit clears _thieveCoroutineRef so that a later match nearby can start a
            // new theft.
            if (SessionAssistant.MovesCount <= 0)
            {
                _thieveCoroutineRef = null;
                yield break;
            }
            Slot slot = FindSlotForNextAction();
            if (!slot)
            {
                _thieveCoroutineRef = null;
                yield break;
            }

            // animate and matching stay raised through the whole move and attack and are lowered
            // together at the end.
            SessionAssistant.main.animate++;
            SessionAssistant.main.matching++;
            _chip.animation.Play("FadeOut");
            yield return new WaitWhile(() => _chip.animation.isPlaying);

            // переносим уже себя
            Slot tmp = _chip.parentSlot.slot;
            // The slot left behind gets gravity set to true and the destination gets it set to
            // false before the mole is placed there. Any chip already on the destination is hidden
            // first.
            tmp.gravity = true;

            // Уничтожаем текущий объект со слота
            _chip.ParentRemove();
            if (slot.GetChip()) { slot.GetChip().HideChip(); }

            // Перетаскиваем объект на слот
            slot.gravity = false;
            slot.SetChip(_chip);

            transform.position = slot.transform.position;

            // обновление глобал шейдинга - по сути обновление теней
            SlotGravity.Reshading();

            _chip.animation.Play("FadeIn");
            yield return new WaitWhile(() => _chip.animation.isPlaying);

            // атака после всех завершений передвижений
            ChangeState(THIEVE_STATE, IDLE_STATE);
            // After the last Thieve frame, OnEndFrames switches to Idle, and that ends this wait.
            yield return new WaitWhile(() => _state == THIEVE_STATE);

            // Neighbours are collected around the slot the mole occupies now.
            tmp = _chip.parentSlot.slot;
            CollectNearChips(tmp);

            SessionAssistant.main.animate--;
            SessionAssistant.main.matching--;
            _thieveCoroutineRef = null;
        }

        /// <summary>
        /// A slot qualifies if it is unlocked, does not hold a target chip or a lockReplace chip,
        /// and has at least one unlocked target chip among its eight neighbours. One qualifying
        /// slot is picked at random, or null is returned when none qualify.
        /// </summary>
        Slot FindSlotForNextAction()
        {
            var list = new List<Slot>();

            // ищем что красть, тот ли элемент рядом, который нам надо, не замороженный ли?
            if (_collectId != -1)
            {
                foreach (Slot si in FieldAssistant.main.allSlots)
                {
                    // Если слот в блоке, или рядом без раннинга, или рядом есть джели - пропускаем
                    if (FieldAssistant.main.IsSlotLocked(si, true)) { continue; }

                    // Слот с чипом, который он умеет красть?
                    if (si.GetChip() && (si.GetChip().id == _collectId || si.GetChip().lockReplace)) { continue; }

                    for (int i = 0; i < Utils.Dir8.GetLength(0); i++)
                    {
                        Slot n = FieldAssistant.main.GetSlot(si.x + Utils.Dir8[i, 0], si.y + Utils.Dir8[i, 1]);
                        if (n && n.GetChip() && n.GetChip().id == _collectId && !FieldAssistant.main.IsSlotLocked(n, false))
                        {
                            list.Add(si);
                            break;
                        }
                    }
                }
            }
            else if (!string.IsNullOrEmpty(_collectChipType))
            {
                foreach (Slot si in FieldAssistant.main.allSlots)
                {
                    // Если слот в блоке, или рядом без раннинга, или рядом есть джели - пропускаем
                    if (FieldAssistant.main.IsSlotLocked(si, true)) { continue; }

                    // Слот с чипом, который он умеет красть?
                    if (si.GetChip() && (si.GetChip().chipType == _collectChipType || si.GetChip().lockReplace)) { continue; }

                    for (int i = 0; i < Utils.Dir8.GetLength(0); i++)
                    {
                        Slot n = FieldAssistant.main.GetSlot(si.x + Utils.Dir8[i, 0], si.y + Utils.Dir8[i, 1]);
                        if (n && n.GetChip() && n.GetChip().chipType == _collectChipType && !FieldAssistant.main.IsSlotLocked(n, false))
                        {
                            list.Add(si);
                            break;
                        }
                    }
                }
            }

            if (list.Count > 0) { return list[Random.Range(0, list.Count)]; }

            return null;
        }

        void CollectNearChips(Slot slot)
        {
            // Every unlocked target chip among the eight neighbours is hidden, and the two
            // branches differ only in matching by id or by chipType.
            if (_collectId != -1)
            {
                for (int i = 0; i < Utils.Dir8.GetLength(0); i++)
                {
                    Slot n = FieldAssistant.main.GetSlot(slot.x + Utils.Dir8[i, 0], slot.y + Utils.Dir8[i, 1]);
                    if (n && n.GetChip() && n.GetChip().id == _collectId && !FieldAssistant.main.IsSlotLocked(n, false))
                    {
                        n.GetChip().HideChip();
                    }
                }
            }
            else if (!string.IsNullOrEmpty(_collectChipType))
            {
                for (int i = 0; i < Utils.Dir8.GetLength(0); i++)
                {
                    Slot n = FieldAssistant.main.GetSlot(slot.x + Utils.Dir8[i, 0], slot.y + Utils.Dir8[i, 1]);
                    if (n && n.GetChip() && n.GetChip().chipType == _collectChipType && !FieldAssistant.main.IsSlotLocked(n, false))
                    {
                        n.GetChip().HideChip();
                    }
                }
            }
        }

    

        System.Collections.IEnumerator DestroyChipFunction()
        {
            // A second hit in the same event as the last hit or the creation is ignored, as is any
            // hit after the lives have run out.
            if (_birth == SessionAssistant.EventCount || livesCount <= 0) { yield break; }

            _birth = SessionAssistant.EventCount;
            _chip.collapseToPowerup = false;
            // destroing is cleared here and set again only when this hit takes the last life.
            _chip.destroing = false;
            ChangeState(STAN_STATE);

            AudioAssistant.Shot("ChipCrush");

            // Удар по кроту
            _stan = true;
            // The stun start is recorded in moves, and Update compares it with the current
            // MovesCount.
            _stanOnMovesCount = SessionAssistant.MovesCount;
            livesCount--;

            // Уничтожение крота
            if (livesCount == 0)
            {
                _chip.destroing = true;
                // The slot gets gravity back, then the mole is removed from it and the field is
                // reshaded before the fade-out.
                _chip.parentSlot.slot.gravity = true;

                _chip.ParentRemove();

                SlotGravity.Reshading();
                _chip.animation.Play("FadeOut");
                yield return new WaitWhile(() => _chip.animation.isPlaying);
                Destroy(gameObject);
            }
        }
    }
}
