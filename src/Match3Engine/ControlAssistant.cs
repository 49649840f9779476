/*
 * The player's input on the field. Taps and swipes on slots arrive through PressSlot/ReleaseSlot
 * (called by the slots' input handlers); while input is locked they are ignored, and while swaps
 * are locked a press only selects. The events tell boosters and level logic what was touched.
 * A second tap in a row on a bomb sets it off, unless the slot forbids it (a rainbow, locked,
 * waits for a swap).
 */
using System;
using UnityEngine;

namespace Match3Engine
{
    public class ControlAssistant : MonoBehaviour
    {
        public static event Action<Slot> OnPressStartSlot;
        public static event Action<Slot> OnPressEndSlot;
        public static event Action<Slot> OnSelectSlot;

        static bool _inputLocked;
        static bool _swapLocked;
        static bool _uiOverlap = true;
        static Slot _pressed;
        static Slot _tapped;

        public static bool IsInputLocked { get { return _inputLocked; } }
        public static bool IsSwapLocked { get { return _swapLocked; } }
        /// <summary>
        /// When true, presses over UI elements do not reach the field.
        /// </summary>
        public static bool UIOverlap { get { return _uiOverlap; } }

        public static void LockInput()
        {
            _inputLocked = true;
            _pressed = null;
        }

        public static void UnlockInput()
        {
            _inputLocked = false;
        }

        public static void LockSwap()
        {
            _swapLocked = true;
        }

        public static void UnlockSwap()
        {
            _swapLocked = false;
        }

        public static void DisableUIOverlap()
        {
            _uiOverlap = false;
        }

        public static void PressSlot(Slot slot)
        {
            if (_inputLocked || slot == null)
                return;
            _pressed = slot;
            if (OnPressStartSlot != null)
                OnPressStartSlot(slot);
        }

        /// <summary>
        /// Ends a press. Releasing on the pressed slot selects it; releasing on a neighbour swaps
        /// the two chips unless swaps are locked, a wall stands between them or either is held.
        /// </summary>
        public static void ReleaseSlot(Slot slot)
        {
            Slot pressed = _pressed;
            _pressed = null;
            if (_inputLocked || slot == null || pressed == null)
                return;
            if (OnPressEndSlot != null)
                OnPressEndSlot(slot);
            if (slot == pressed)
            {
                if (OnSelectSlot != null)
                    OnSelectSlot(slot);
                Chip chip = slot.GetChip();
                if (_tapped == slot && !_swapLocked && !slot.lockDoubleTap && chip && chip.powerup != Chip.PowerupType.None)
                {
                    _tapped = null;
                    SessionAssistant.EventCount++;
                    chip.ActivatePowerup();
                    return;
                }
                _tapped = slot;
                return;
            }
            _tapped = null;
            if (_swapLocked)
                return;
            foreach (Side side in Utils.straightSides)
            {
                if (pressed[side] == slot && !pressed.HasWall(side) && Swappable(pressed) && Swappable(slot))
                {
                    AnimationAssistant.main.SwapTwoItem(pressed.GetChip(), slot.GetChip(), side);
                    return;
                }
            }
        }

        // A chip can be swapped unless a lock or ice holds it or its slot is locked.
        static bool Swappable(Slot slot)
        {
            Chip chip = slot.GetChip();
            return chip && !chip.lockSwap && !slot.locked;
        }
    }
}
