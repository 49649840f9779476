/*
 * The part of a slot that holds its chip. SetChip moves a chip here (out of the slot it was in)
 * and writes its id into the field's chips table; MatchAnaliz looks along the row and the column
 * through this cell for a line of three or more chips of the same id and describes it as a
 * SessionAssistant.Solution.
 */
using UnityEngine;

namespace Match3Engine
{
    public class SlotForChip : MonoBehaviour
    {
        [HideInInspector]
        public Slot slot;
        [HideInInspector]
        public Chip chip;

        void Awake()
        {
            slot = GetComponent<Slot>();
            if (FieldAssistant.main)
            {
                FieldAssistant.main.allSlotsForChip.Add(this);
            }
        }

        void OnDestroy()
        {
            if (FieldAssistant.main)
            {
                FieldAssistant.main.allSlotsForChip.Remove(this);
            }
        }

        public Chip GetChip()
        {
            return chip;
        }

        /// <summary>
        /// Puts a chip in this slot; null empties it. The chip leaves its former slot, and a chip
        /// that was here keeps pointing at this slot until it is placed elsewhere.
        /// </summary>
        public void SetChip(Chip newChip)
        {
            if (newChip != null && newChip.parentSlot != this)
            {
                newChip.ParentRemove();
                newChip.parentSlot = this;
                newChip.transform.SetParent(transform, true);
            }
            chip = newChip;

            Field field = FieldAssistant.main != null ? FieldAssistant.main.field : null;
            if (field != null && slot != null && field.GetSlot(slot.x, slot.y))
            {
                field.chips[slot.x, slot.y] = newChip != null ? newChip.id : -1;
            }
            if (SessionAssistant.main)
            {
                SessionAssistant.main.changes++;
            }
        }

        /// <summary>
        /// The match through this cell, or null. Only settled, matchable chips of the same id
        /// count. The potential grows with the line: 3 in a row gives 3, an L or T of 5 gives 5.
        /// </summary>
        public SessionAssistant.Solution MatchAnaliz()
        {
            if (!CanMatch(chip) || chip.id < 0)
            {
                return null;
            }

            int negH = CountRun(-1, 0);
            int posH = CountRun(1, 0);
            int negV = CountRun(0, -1);
            int posV = CountRun(0, 1);

            bool h = negH + posH + 1 >= 3;
            bool v = negV + posV + 1 >= 3;
            if (!h && !v)
            {
                return null;
            }

            SessionAssistant.Solution solution = new SessionAssistant.Solution();
            solution.x = slot.x;
            solution.y = slot.y;
            solution.id = chip.id;
            solution.h = h;
            solution.v = v;
            solution.negH = h ? negH : 0;
            solution.posH = h ? posH : 0;
            solution.negV = v ? negV : 0;
            solution.posV = v ? posV : 0;
            solution.count = 1 + solution.negH + solution.posH + solution.negV + solution.posV;
            solution.potencial = solution.count;
            return solution;
        }

        int CountRun(int dx, int dy)
        {
            int count = 0;
            int x = slot.x + dx;
            int y = slot.y + dy;
            while (true)
            {
                Slot s = FieldAssistant.main.GetSlot(x, y);
                if (s == null)
                {
                    break;
                }
                Chip c = s.GetChip();
                if (!CanMatch(c) || c.id != chip.id)
                {
                    break;
                }
                count++;
                x += dx;
                y += dy;
            }
            return count;
        }

        static bool CanMatch(Chip c)
        {
            return c != null && !c.move && !c.destroing && c.IsMatcheble();
        }
    }
}
