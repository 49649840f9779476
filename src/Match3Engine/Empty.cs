/*
 * Marks a board cell as "Empty": its chip is locked against swap, destroy, match, gravity and
 * replace, and it is registered in the field cache while it exists.
 */
using UnityEngine;

namespace Match3Engine
{
    public class Empty : ChipBehaviour
    {
        Chip chip;

        void Awake()
        {
            chip = GetComponent<Chip>();
            chip.chipType = "Empty";

            chip.lockSwap = true;
            chip.lockDestroy = true;
            chip.lockMatch = true;
            chip.lockGravity = true;
            chip.lockReplace = true;

            FieldAssistant.main.CacheItem(this);
        }

        void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public override Chip GetChip() => chip;

        /// <summary>
        /// Cancels any destruction request, so the cell stays.
        /// </summary>
        void DestroyChipFunction()
        {
            chip.destroing = false;
        }
    }
}
