/*
 * The padlock pins a chip in place. When its power is above zero it turns off the slot's gravity
 * and sets the chip's swap, destroy, gravity and replace locks, keeping the earlier values. Each
 * match, explosion or clear, and a nearby match when the chip is friable, lowers the power by one
 * and writes it into the field's lockchip map. At zero the lock restores the saved values, unhooks
 * itself from the slot and is destroyed. SlotGravity.Reshading runs after each change to gravity.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine
{
	public class Lock : ChipBehaviour
	{
		public Slot slot;
		public int power;
		
		protected Locker _locker;
		protected bool _defSlotGravity;
		protected bool _defChipLockSwap;
		protected bool _defChipLockDestroy;
		protected bool _defChipLockGravity;
	    protected bool _defChipLockReplace;

		private void Awake()
		{
			_locker = GetComponent<Locker>();
			FieldAssistant.main.CacheItem(this);
		}

		private void OnDestroy()
		{
			FieldAssistant.main.RemoveCachedItem(this);
		}
		
		public override Chip GetChip()
		{
			return slot.GetChip();
		}

		public void Initialize()
		{
			
			// A lock with power 0 changes nothing. With power above 0 the slot must hold a chip,
			// because its flags are read straight away.
			if(power > 0)
			{
				SetLockPower(power);

				_defSlotGravity = slot.gravity;
				slot.gravity = false;

				var chip = GetChip();
				_defChipLockSwap = chip.lockSwap;
				_defChipLockDestroy = chip.lockDestroy;
				_defChipLockGravity = chip.lockGravity;
			    _defChipLockReplace = chip.lockReplace;
				chip.lockSwap = true;
				chip.lockDestroy = true;
				chip.lockGravity = true;
				chip.lockReplace = true;
				
				// Gravity in this slot has just changed, so the gravity shading is rebuilt.
				SlotGravity.Reshading();
			}
		}

		public void SetLockPower(int power)
		{
			this.power = Mathf.Max(0,power);
			_locker.SetPower(this.power);
		}

		public bool ProcessMatchIn()
		{
			StartCoroutine(TryDestroyFunction());
			return true;
		}

		public bool ProcessExplodeIn()
		{
			StartCoroutine(TryDestroyFunction());
		    return true;
		}

		public bool ProcessMatchNear(int nearId)
		{
			// Matches next to the lock only crack it when the locked chip is friable.
			if(GetChip() && GetChip().friable)
			{
				StartCoroutine(TryDestroyFunction());
                return true;
			}
		    return false;
		}

	    public bool ProcessClear()
	    {
	        // Setting power to 1 lets a clear open the lock in a single step.
	        power = 1;
			StartCoroutine(TryDestroyFunction());
	        return true;
	    }

        IEnumerator TryDestroyFunction()
        {
	        // For example, power 2 drops to 1 and stops after the crack effect, and the next hit
	        // takes it to 0 and releases the chip. A lock already at 0 does nothing.
	        if (power > 0)
                SetLockPower(power - 1);
	        else yield break;
            
            FieldAssistant.main.field.lockchip[slot.x, slot.y] = power; //для сохраниения замочка в нужном состоянии
			_locker.Crush();

			if(power > 0) yield break;

			if (power == 0)
			{
				slot.gravity = _defSlotGravity;
				var chip = GetChip();
				if (chip)
				{
					chip.lockSwap = _defChipLockSwap;
					chip.lockDestroy = _defChipLockDestroy;
					chip.lockGravity = _defChipLockGravity;
				    chip.lockReplace = _defChipLockReplace;
				}
				SlotGravity.Reshading();
				slot.SetLock(null);
				Destroy(gameObject);
			}
        }
	}
}
