/*
 * This block covers width × height cells. It is anchored at its slot and reaches to the right (+x)
 * and downward (−y). Initialize registers it as the block of every cell that exists in that area,
 * turns off their gravity and locks their chips, keeping the earlier values in _defData. Each
 * crush lowers the level, updates the sprite, and writes the level into the field's blocks map at
 * the anchor cell. At level zero it restores every cell and destroys itself.
 */
using UnityEngine;

namespace Match3Engine
{
	public class MultiBlock : Block
	{
		public int width;
		public int height;

		ChipDefData[] _defData;



		public override void Initialize()
		{
			_birth = SessionAssistant.EventCount;
			// Level is 1-based, so level 1 uses sprites[0].
			_sr.sprite = sprites[level - 1];
		    _defData = new ChipDefData[GetArea()];
            SetBlockArea();
		}

		public override void TryCrush(bool force = false)
		{
			// Only one crush counts per event, unless force is set.
			if(_birth == SessionAssistant.EventCount && !force) return;

			_birth = SessionAssistant.EventCount;

			MonoSingleton<PoolManager>.Instance.BlockCrushEffect_Pool.GetObject().Spawn(null, transform.position);
			AudioAssistant.Shot("BlockCrush");
			// Only the anchor cell of the blocks map holds the level of the whole block.
			FieldAssistant.main.field.blocks[slot.x, slot.y] = --level;

			if (level == 0)
			{
                ResetBlockArea();
                SlotGravity.Reshading();
			    Destroy(gameObject);
                return;
			}

			// Above zero the block plays the crack animation and moves down one sprite.
			_animation.Play("Destroy");
			_sr.sprite = sprites[level - 1];
		}

		/// <summary>
		/// Высчитывает размерность блока
		/// </summary>
		/// <returns></returns>
		public int GetArea()
		{
            return width * height;
		}

	    void SetBlockArea()
	    {
	        for (var w = 0; w < width; w++)
	        {
	            for (var h = 0; h < height; h++)
	            {
	                // The area runs from slot.x to slot.x+width−1 and from slot.y down to
	                // slot.y−height+1.
	                var mapSlot = FieldAssistant.main.GetSlot(slot.x + w, slot.y - h);
	                // Cells missing from the field are skipped, and their _defData entries keep
	                // default values.
	                if (mapSlot)
	                {
	                    // Entries are stored column by column. For example, with height 2, w=1 and
	                    // h=0 gives index 2.
	                    var index = w * height + h;
	                    _defData[index] = new ChipDefData{gravitySlotLock = mapSlot.gravity};
	                    mapSlot.gravity = false;
	                    mapSlot.SetBlock(this);
                        
	                    var mapChip = mapSlot.GetChip();
	                    if (mapChip)
	                    {
	                        _defData[index].gravityChipLock = mapChip.lockGravity;
	                        _defData[index].matchChipLock = mapChip.lockMatch;
	                        _defData[index].replaceChipLock = mapChip.lockReplace;
	                        _defData[index].swapChipLock = mapChip.lockSwap;
	                        mapChip.lockGravity = true;
	                        mapChip.lockMatch = true;
	                        mapChip.lockReplace = true;
	                        mapChip.lockSwap = true;
	                    }
	                }
	            }
	        }
	    }

	    void ResetBlockArea()
	    {
	        for (var w = 0; w < width; w++)
	        {
	            for (var h = 0; h < height; h++)
	            {
	                var mapSlot = FieldAssistant.main.GetSlot(slot.x + w, slot.y - h);
	                if (mapSlot)
	                {
	                    // This uses the same index as SetBlockArea to read back the values saved
	                    // for this cell.
	                    var chip = _defData[w * height + h];
	                    mapSlot.gravity = chip.gravitySlotLock;
	                    mapSlot.SetBlock(null);
						
	                    var mapChip = mapSlot.GetChip();
	                    if (mapChip)
	                    {
	                        mapChip.lockGravity = chip.gravityChipLock;
	                        mapChip.lockMatch = chip.matchChipLock;
	                        mapChip.lockReplace = chip.replaceChipLock;
	                        mapChip.lockSwap = chip.swapChipLock;
	                    }
	                }
	            }
	        }
	    }

        /// <summary>
        /// Saved chip and slot flags for one cell of the block, restored when the block is gone.
        /// </summary>
        struct ChipDefData
        {
		    public bool swapChipLock;
	        public bool matchChipLock;
	        public bool gravityChipLock;
	        public bool replaceChipLock;
	        public bool gravitySlotLock;
        }
	}
}
