/*
 * One cell of the board. It knows its grid position (y grows upwards), its four neighbours, the
 * walls on its sides, and every piece layered on it: the chip (kept by the SlotForChip beside it),
 * a block, jelly, honey, a lock, an obstacle, a portal, a snail, a transporter, a collector and a
 * colour bottle. Matches, explosions, clears and boosters that reach the cell go through
 * ProcessMatch, ProcessExplode, ProcessClear and ProcessBooster, which hand the hit to the topmost
 * layer that takes it: honey, then a snail, a lock or a block, then the chip (its shell first),
 * and jelly below the chip in every case. A touch on the cell goes to ControlAssistant.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class Slot : MonoBehaviour
    {
        public int x;
        public int y;

        /// <summary>
        /// Chips fall through this cell; blocks and locks turn it off while they stand.
        /// </summary>
        public bool gravity = true;
        /// <summary>
        /// Nothing may swap into or out of the cell.
        /// </summary>
        public bool locked;
        /// <summary>
        /// A chip is on its way into the cell (a swap or a jump in progress), so gravity and
        /// generators leave it alone.
        /// </summary>
        public bool waitChip;
        /// <summary>
        /// Moving pieces (a turtle) may cross the cell.
        /// </summary>
        public bool passable = true;
        /// <summary>
        /// Set by the tutorial to keep a double tap from firing the chip here.
        /// </summary>
        public bool lockDoubleTap;

        public bool topWall;
        public bool bottomWall;
        public bool leftWall;
        public bool rightWall;

        [HideInInspector]
        public Slot topSlot;
        [HideInInspector]
        public Slot bottomSlot;
        [HideInInspector]
        public Slot leftSlot;
        [HideInInspector]
        public Slot rightSlot;

        [HideInInspector]
        public SlotForChip slotForChip;

        Block _block;
        Jelly _jelly;
        Honey _honey;
        Lock _lock;
        Obstacle _obstacle;
        Portal _portal;
        Snail _snail;
        Transporter _transporter;
        Collector _collector;
        ColorBottle _colorBottle;

        void Awake()
        {
            slotForChip = GetComponent<SlotForChip>();
            if (FieldAssistant.main)
            {
                FieldAssistant.main.allSlots.Add(this);
            }
        }

        void OnDestroy()
        {
            if (FieldAssistant.main)
            {
                FieldAssistant.main.allSlots.Remove(this);
            }
        }

        /// <summary>
        /// Links the four neighbours; runs once every slot of the field exists.
        /// </summary>
        public void Initialize()
        {
            FieldAssistant field = FieldAssistant.main;
            topSlot = field.GetSlot(x, y + 1);
            bottomSlot = field.GetSlot(x, y - 1);
            leftSlot = field.GetSlot(x - 1, y);
            rightSlot = field.GetSlot(x + 1, y);
            if (slotForChip == null)
            {
                slotForChip = GetComponent<SlotForChip>();
            }
        }

        /// <summary>
        /// The neighbour on a side, or null at the board's edge.
        /// </summary>
        public Slot this[Side side]
        {
            get
            {
                switch (side)
                {
                    case Side.Top: return topSlot;
                    case Side.Bottom: return bottomSlot;
                    case Side.Left: return leftSlot;
                    case Side.Right: return rightSlot;
                }
                return null;
            }
        }

        public void SetWall(Side side)
        {
            switch (side)
            {
                case Side.Top: topWall = true; break;
                case Side.Bottom: bottomWall = true; break;
                case Side.Left: leftWall = true; break;
                case Side.Right: rightWall = true; break;
            }
        }

        public bool HasWall(Side side)
        {
            switch (side)
            {
                case Side.Top: return topWall;
                case Side.Bottom: return bottomWall;
                case Side.Left: return leftWall;
                case Side.Right: return rightWall;
            }
            return false;
        }

        #region Input

        // The slot under the touch: a press starts on a slot, and the touch may move onto a
        // neighbour before it is released (a swipe).
        static Slot _touched;

        void OnMouseDown()
        {
            _touched = this;
            ControlAssistant.PressSlot(this);
        }

        void OnMouseEnter()
        {
            _touched = this;
        }

        void OnMouseUp()
        {
            ControlAssistant.ReleaseSlot(_touched);
        }

        #endregion

        #region Layers

        public Chip GetChip()
        {
            return slotForChip != null ? slotForChip.GetChip() : null;
        }

        public void SetChip(Chip chip)
        {
            if (slotForChip != null)
            {
                slotForChip.SetChip(chip);
            }
        }

        public Block GetBlock() { return _block; }
        public void SetBlock(Block block) { _block = block; }

        public Jelly GetJelly() { return _jelly; }
        public void SetJelly(Jelly jelly) { _jelly = jelly; }

        public Honey GetHoney() { return _honey; }
        public void SetHoney(Honey honey) { _honey = honey; }

        public Lock GetLock() { return _lock; }
        public void SetLock(Lock chipLock) { _lock = chipLock; }

        public Obstacle GetObstacle() { return _obstacle; }
        public void SetObstacle(Obstacle obstacle) { _obstacle = obstacle; }

        public Portal GetPortal() { return _portal; }
        public void SetPortal(Portal portal) { _portal = portal; }

        public Snail GetSnail() { return _snail; }
        public void SetSnail(Snail snail) { _snail = snail; }

        public Transporter GetTransporter() { return _transporter; }
        public void SetTransporter(Transporter transporter) { _transporter = transporter; }

        public Collector GetCollector() { return _collector; }
        public void SetCollector(Collector collector) { _collector = collector; }

        public ColorBottle GetColorBottle() { return _colorBottle; }
        public void SetColorBottle(ColorBottle colorBottle) { _colorBottle = colorBottle; }

        #endregion

        #region Hits

        /// <summary>
        /// A match on this cell. matchIn hits the cell itself (its chip is part of the match);
        /// processNear also hits the four neighbours that no wall separates from it.
        /// </summary>
        public void ProcessMatch(bool matchIn, bool processNear = false, SessionAssistant.Solution solution = null)
        {
            Chip chip = GetChip();
            int matchedId = chip != null ? chip.id : (solution != null ? solution.id : -1);

            if (matchIn)
            {
                ProcessMatchIn();
            }

            if (processNear)
            {
                foreach (Side side in Utils.straightSides)
                {
                    Slot near = this[side];
                    if (near != null && !HasWall(side))
                    {
                        near.ProcessMatchNear(matchedId);
                        // A fruits basket beside the match takes the match's fruits.
                        BasketPart part = near.GetBlock() as BasketPart;
                        if (part != null && solution != null)
                        {
                            part.MatchNear(solution);
                        }
                    }
                }
            }
        }

        void ProcessMatchIn()
        {
            if (_honey != null)
            {
                return;
            }
            if (_jelly != null)
            {
                _jelly.ProcessMatchIn();
            }
            if (_lock != null && _lock.ProcessMatchIn())
            {
                return;
            }
            if (_block != null && _block.ProcessMatchIn())
            {
                return;
            }
            Chip chip = GetChip();
            if (chip != null)
            {
                chip.ProcessMatchIn();
            }
        }

        /// <summary>
        /// A match beside this cell reaches honey, a lock (of a friable chip), a block, the chip's
        /// shell, else a friable chip (it breaks), and pieces that listen for it (a cat, a mole).
        /// </summary>
        public void ProcessMatchNear(int nearId)
        {
            if (_honey != null)
            {
                _honey.ProcessMatchNear(nearId);
                return;
            }
            if (_lock != null && _lock.ProcessMatchNear(nearId))
            {
                return;
            }
            if (_block != null)
            {
                _block.ProcessMatchNear(nearId);
                return;
            }
            Chip chip = GetChip();
            if (chip == null)
            {
                return;
            }
            if (chip.shell != null)
            {
                chip.shell.ProcessMatchNear(nearId);
            }
            else if (chip.friable)
            {
                chip.DestroyChip();
            }
            if (chip.onMatchNear != null)
            {
                chip.onMatchNear(nearId);
            }
        }

        /// <summary>
        /// An explosion (bomb, rainbow bolt, booster) on this cell.
        /// </summary>
        public void ProcessExplode()
        {
            if (_jelly != null)
            {
                _jelly.ProcessExplodeIn();
            }
            if (_honey != null)
            {
                _honey.ProcessExplodeIn();
                return;
            }
            if (_snail != null)
            {
                _snail.ProcessExplodeIn();
                return;
            }
            if (_lock != null && _lock.ProcessExplodeIn())
            {
                return;
            }
            if (_block != null)
            {
                _block.ProcessExplodeIn();
                return;
            }
            Chip chip = GetChip();
            if (chip == null)
            {
                return;
            }
            if (chip.shell != null && chip.shell.ProcessExplodeIn())
            {
                return;
            }
            chip.DestroyChip();
        }

        /// <summary>
        /// Clears the cell whatever covers it: every layer gives way in one go.
        /// </summary>
        public void ProcessClear()
        {
            if (_jelly != null)
            {
                _jelly.ProcessClear();
            }
            if (_honey != null)
            {
                _honey.ProcessClear();
            }
            if (_lock != null)
            {
                _lock.ProcessClear();
            }
            if (_block != null)
            {
                _block.ProcessClear();
                return;
            }
            Chip chip = GetChip();
            if (chip == null)
            {
                return;
            }
            if (chip.shell != null)
            {
                chip.shell.ProcessClear();
            }
            chip.lockDestroy = false;
            chip.DestroyChip();
        }

        /// <summary>
        /// A booster used on this cell. A snail takes it itself; otherwise the cell explodes.
        /// False when there is nothing on the cell for the booster to hit.
        /// </summary>
        public bool ProcessBooster(BoosterType booster)
        {
            if (_snail != null)
            {
                return _snail.ProcessBooster(booster);
            }
            if (_honey == null && _lock == null && _block == null && _jelly == null && GetChip() == null)
            {
                return false;
            }
            ProcessExplode();
            return true;
        }

        #endregion
    }
}
