/*
 * A snail on the board. It works as a small state machine (IState<Snail>): it shows itself, idles,
 * crawls to a neighbouring cell, hides in its shell and sleeps, each state deciding the next one
 * when a move of the player is over (FinishMove). While it sits on a cell it locks that cell
 * (gravity off, no swaps). slotsWithSnails holds the cells snails sit on or are crawling to;
 * blockedSlots the cells whose gravity was already off when a snail took them. A snail that a hit drives
 * off the field counts for the snail goal.
 */
using System.Collections.Generic;
using Match3Engine.StatebleItem;
using Match3Engine.StatebleItem.SnailStates;
using UnityEngine;

namespace Match3Engine
{
    public class Snail : MonoBehaviour
    {
        public static List<Slot> slotsWithSnails = new List<Slot>();
        public static List<Slot> blockedSlots = new List<Slot>();

        /// <summary>
        /// Units per second while crawling.
        /// </summary>
        public float movingSpeed = 2f;
        /// <summary>
        /// Moves spent asleep before the snail looks out again.
        /// </summary>
        public int sleepingMoves = 2;
        /// <summary>
        /// Moves spent idle after showing, before the first crawl.
        /// </summary>
        public int afterIdleDelay = 1;
        /// <summary>
        /// Moves spent after a crawl before the snail hides.
        /// </summary>
        public int afterMovingDelay = 1;
        /// <summary>
        /// Moves the hidden snail stays locked before it falls asleep.
        /// </summary>
        public int afterLockingDelay = 1;

        Slot _slot;
        IState<Snail> _state;
        Animation _animation;
        int _lastMovesCount = -1;

        void Awake()
        {
            _animation = GetComponent<Animation>();
            if (FieldAssistant.main)
            {
                FieldAssistant.main.CacheItem(this);
            }
        }

        void OnDestroy()
        {
            if (_state != null)
            {
                _state.OnDeactivate(this);
            }
            if (_slot != null)
            {
                slotsWithSnails.Remove(_slot);
                if (_slot.GetSnail() == this)
                {
                    _slot.SetSnail(null);
                }
                // A hit snail leaves its cell before it is destroyed: it goes to the snail goal.
                else if (SessionAssistant.logic != null)
                {
                    SessionAssistant.logic.Collect(new CollectItemData { id = 50, item = transform, bornPos = transform.position, simple = true });
                }
            }
            if (FieldAssistant.main)
            {
                FieldAssistant.main.RemoveCachedItem(this);
            }
        }

        public void Initialize(Match3Level.CellData cellData)
        {
            // Among the slots, it moves with the field when the field is put in place.
            transform.SetParent(_slot.transform.parent);
            transform.position = _slot.transform.position;
            _slot.SetSnail(this);
            if (!slotsWithSnails.Contains(_slot))
            {
                slotsWithSnails.Add(_slot);
            }
            LockSlot(_slot);
            ChangeState(new ShowingState());
        }

        /// <summary>
        /// Each spent move of the player ends a move for the snail's state.
        /// </summary>
        void Update()
        {
            if (_state == null || SessionAssistant.logic == null)
            {
                return;
            }
            int moves = SessionAssistant.MovesCount;
            if (_lastMovesCount < 0)
            {
                _lastMovesCount = moves;
            }
            else if (moves < _lastMovesCount)
            {
                _lastMovesCount = moves;
                _state.FinishMove(this);
            }
            else
            {
                _lastMovesCount = moves;
            }
        }

        public void ChangeState(IState<Snail> state)
        {
            if (_state != null)
            {
                _state.OnDeactivate(this);
            }
            _state = state;
            if (_state != null)
            {
                _state.OnActivate(this);
            }
        }

        public Slot GetSlot()
        {
            return _slot;
        }

        public void SetSlot(Slot slot)
        {
            _slot = slot;
        }

        public void LockSlot(Slot slot)
        {
            if (!slot.gravity && !blockedSlots.Contains(slot))
            {
                blockedSlots.Add(slot);
            }
            slot.gravity = false;
            slot.locked = true;
            FieldAssistant.main.field.snails[slot.x, slot.y] = 1;
            SlotGravity.Reshading();
        }

        public void UnlockSlot(Slot slot)
        {
            if (!blockedSlots.Remove(slot))
            {
                slot.gravity = true;
            }
            slot.locked = false;
            FieldAssistant.main.field.snails[slot.x, slot.y] = 0;
            SlotGravity.Reshading();
        }

        /// <summary>
        /// Plays a clip and returns its length in seconds (0 without the clip).
        /// </summary>
        public float PlayAnimation(string name)
        {
            if (_animation == null)
            {
                return 0f;
            }
            _animation.Play(name);
            return GetAnimationLength(name);
        }

        public void StopAnimation(string name)
        {
            if (_animation != null)
            {
                _animation.Stop();
            }
        }

        public float GetAnimationLength(string name)
        {
            if (_animation == null)
            {
                return 0f;
            }
            AnimationClip clip = _animation.GetClip(name);
            return clip != null ? clip.length : 0f;
        }

        public bool ProcessExplodeIn()
        {
            return _state != null && _state.ProcessExplodeIn(this);
        }

        public bool ProcessBooster(BoosterType booster)
        {
            return _state != null && _state.ProcessBooster(this, booster);
        }
    }
}
