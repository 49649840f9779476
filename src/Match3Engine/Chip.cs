/*
 * A piece on the board. The Chip component carries what every piece shares: its id (the berry
 * colour 0-5 or a special piece's id), the flags that keep it from being swapped, matched,
 * destroyed, moved by gravity or replaced, the slot it sits in, and its Animation. What the piece
 * does when it is destroyed or hidden belongs to the ChipBehaviour beside it: DestroyChip calls the
 * behaviour's DestroyChipFunction, HideChip its ClearChipFunction (by name, as the engine's message
 * functions; a method returning IEnumerator runs as a coroutine). A chip that is not on its slot's
 * position moves towards it each frame (falling, sliding after a swap); move is true meanwhile.
 */
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

namespace Match3Engine
{
    public class Chip : MonoBehaviour
    {
        public enum PowerupType
        {
            None,
            Bomb,
            Rainbow
        }

        /// <summary>
        /// Units per second a chip travels towards its slot.
        /// </summary>
        public float moveSpeed = 8f;

        public int id;
        public string chipType = "SimpleChip";
        public PowerupType powerup = PowerupType.None;
        public GameObject artRoot;

        [HideInInspector]
        public SlotForChip parentSlot;
        /// <summary>
        /// The slot the chip left last, kept so a piece can still act on its old place.
        /// </summary>
        [HideInInspector]
        public SlotForChip prevSlot;
        [HideInInspector]
        public Shell shell;

        [HideInInspector]
        public int movementID;
        [HideInInspector]
        public bool move;
        [HideInInspector]
        public bool destroing;
        [HideInInspector]
        public bool swapping;
        [HideInInspector]
        public bool swappingAnim;
        [HideInInspector]
        public bool shuffled;

        public bool lockSwap;
        public bool lockMatch;
        public bool lockDestroy;
        public bool lockGravity;
        public bool lockReplace;
        /// <summary>
        /// A match beside the chip breaks it, or cracks the lock that holds it.
        /// </summary>
        public bool friable;
        /// <summary>
        /// A booster piece rather than a plain one; shells do not protect it.
        /// </summary>
        public bool bonus;
        /// <summary>
        /// Set while the chip is being merged into a new bomb, so its behaviour fades it instead of
        /// playing the destroy effect.
        /// </summary>
        [HideInInspector]
        public bool collapseToPowerup;

        /// <summary>
        /// Called instead of the default hiding; returning true means the piece handled it.
        /// </summary>
        public Func<bool> onHide;
        /// <summary>
        /// Called for a match on a neighbouring cell with that match's chip id.
        /// </summary>
        public Func<int, bool> onMatchNear;

        private Animation _animation;
        private int _flashingEvent = -1;

        public new Animation animation
        {
            get
            {
                if (_animation == null)
                {
                    _animation = GetComponent<Animation>();
                }
                return _animation;
            }
        }

        public bool HasAnimatoion { get { return animation != null; } }

        public bool AnimationIsPlaying { get { return HasAnimatoion && animation.isPlaying; } }

        /// <summary>
        /// True while any ChipBehaviour of this piece is playing its match.
        /// </summary>
        public bool matching
        {
            get
            {
                foreach (ChipBehaviour behaviour in GetComponents<ChipBehaviour>())
                {
                    if (behaviour.matching)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        void Awake()
        {
            if (artRoot == null)
            {
                artRoot = gameObject;
            }
        }

        void OnEnable()
        {
            if (FieldAssistant.main && !FieldAssistant.main.allChips.Contains(this))
            {
                FieldAssistant.main.allChips.Add(this);
            }
        }

        void OnDisable()
        {
            if (FieldAssistant.main)
            {
                FieldAssistant.main.allChips.Remove(this);
            }
        }

        void OnDestroy()
        {
            if (FieldAssistant.main)
            {
                FieldAssistant.main.allChips.Remove(this);
            }
            ParentRemove();
        }

        void Update()
        {
            if (parentSlot == null || swapping || (parentSlot.slot != null && parentSlot.slot.waitChip))
            {
                move = false;
                return;
            }

            Vector3 target = parentSlot.transform.position;
            if (transform.position != target)
            {
                move = true;
                transform.position = Vector3.MoveTowards(transform.position, target, moveSpeed * Time.deltaTime);
                if (transform.position == target)
                {
                    PlayAnimation(Constants.CHIP_BUMPDOWN_ANIM);
                }
            }
            else
            {
                move = false;
            }
        }

        public Animation GetAnimation()
        {
            return animation;
        }

        /// <summary>
        /// Plays a clip of the chip's Animation; queued waits for the current clip to end.
        /// </summary>
        public void PlayAnimation(string name, bool queued = false)
        {
            if (!HasAnimatoion)
            {
                return;
            }
            if (queued)
            {
                animation.PlayQueued(name);
            }
            else
            {
                animation.Play(name);
            }
        }

        public void StopAnimation()
        {
            if (HasAnimatoion)
            {
                animation.Stop();
            }
        }

        /// <summary>
        /// Plays the hint once per event: a second call with the same event id does nothing.
        /// </summary>
        public void Flashing(int eventId)
        {
            if (_flashingEvent == eventId)
            {
                return;
            }
            _flashingEvent = eventId;
            PlayAnimation(Constants.CHIP_HINT_ANIM);
            PlayAnimation(Constants.CHIP_IDLE_ANIM, true);
        }

        /// <summary>
        /// A chip takes part in a match when it is not locked against matching, is not being
        /// destroyed, and its slot is not covered by a lock, honey or a snail.
        /// </summary>
        public bool IsMatcheble()
        {
            if (lockMatch || destroing)
            {
                return false;
            }
            if (parentSlot != null && parentSlot.slot != null)
            {
                Slot slot = parentSlot.slot;
                if (slot.GetLock() != null || slot.GetHoney() != null || slot.GetSnail() != null)
                {
                    return false;
                }
            }
            return true;
        }

        public void SetShell(Shell newShell)
        {
            shell = newShell;
            if (shell != null)
            {
                shell.SetChip(this);
            }
        }

        /// <summary>
        /// A match on the chip's own cell: a shell takes the hit first (false when the shell
        /// absorbed it), otherwise the chip is destroyed.
        /// </summary>
        public bool ProcessMatchIn()
        {
            if (shell != null)
            {
                return !shell.ProcessMatchIn();
            }
            DestroyChip();
            return true;
        }

        /// <summary>
        /// Starts the chip's destruction once; lockDestroy keeps it on the board.
        /// </summary>
        public void DestroyChip()
        {
            if (destroing || lockDestroy)
            {
                return;
            }
            destroing = true;
            if (SessionAssistant.main)
            {
                SessionAssistant.main.changes++;
            }
            if (!CallBehaviourFunction(Constants.DESTROY_CHIP_FUNC))
            {
                ParentRemove();
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Sets off a booster piece (a bomb, a rainbow) as a tap on it would; plain chips ignore it.
        /// </summary>
        public void ActivatePowerup()
        {
            if (powerup == PowerupType.None)
            {
                return;
            }
            DestroyChip();
        }

        /// <summary>
        /// Takes the chip off the board without a match (replaced by another piece).
        /// </summary>
        public void HideChip()
        {
            if (onHide != null && onHide())
            {
                return;
            }
            destroing = true;
            if (!CallBehaviourFunction(Constants.CLEAR_CHIP_FUNC))
            {
                ParentRemove();
                ChipBehaviour behaviour = GetComponent<ChipBehaviour>();
                if (behaviour != null)
                {
                    behaviour.Despawn();
                }
                else
                {
                    Destroy(gameObject);
                }
            }
        }

        /// <summary>
        /// Leaves the slot; the slot keeps no reference to the chip afterwards.
        /// </summary>
        public void ParentRemove()
        {
            if (parentSlot == null)
            {
                return;
            }
            SlotForChip slot = parentSlot;
            prevSlot = slot;
            parentSlot = null;
            if (slot.chip == this)
            {
                slot.chip = null;
            }
        }

        /// <summary>
        /// Calls the named method on the first ChipBehaviour of this piece that has one; a method
        /// returning IEnumerator is started as a coroutine of that behaviour.
        /// </summary>
        bool CallBehaviourFunction(string functionName)
        {
            foreach (ChipBehaviour behaviour in GetComponents<ChipBehaviour>())
            {
                MethodInfo method = behaviour.GetType().GetMethod(functionName,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (method == null)
                {
                    continue;
                }
                object result = method.Invoke(behaviour, null);
                IEnumerator routine = result as IEnumerator;
                if (routine != null)
                {
                    behaviour.StartCoroutine(routine);
                }
                return true;
            }
            return false;
        }
    }
}
