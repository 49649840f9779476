/*
 * Portals work in pairs linked through Connected. The input portal checks in Update, and when a
 * move is valid it waits a short delay and then until gravity is allowed, before handing its chip
 * to the connected output. The output plays PortalIn, puts the chip into its own slot, plays
 * PortalOut, and then calls EndTransferChip on the input to clear that portal's coroutine
 * reference, so the next chip can go through. The matching counter stays raised while PortalIn
 * plays.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine
{
	public class Portal : Immovable
	{
		public Sprite[] sprites;
	    public Portal Connected;
		Coroutine _moveCoroutineRef;

		public bool isInput;

		public override void Initialize()
		{
			// A negative id marks an input portal; isInput can also be set directly.
			if(id < 0)
			{
				isInput = true;
			}

			if(!isInput)
			{
				// Output portals are turned 180 degrees so they face the other way.
				transform.Rotate(Vector3.forward * 180);
			}
		}

		protected void Update()
		{
			// While _moveCoroutineRef is set, no new transfer starts; it is cleared only by the
			// output's EndTransferChip call or when a transfer is dropped.
			if(isInput && _moveCoroutineRef == null && ValidateMove())
				_moveCoroutineRef = StartCoroutine(MoveChipsRoutine(0.1f));
		}

		bool ValidateMove()
		{
			// A move needs a chip that has settled in this slot and is not moving or being
			// destroyed, an empty output slot, neither slot locked or waiting for a chip, and
			// gravity on in both slots.
			return GetChip() != null && !GetChip().destroing 
			                         && Connected.GetChip() == null && !GetChip().move
			                         && GetChip().transform.position == slot.transform.position
			                         && !Connected.slot.locked && !slot.locked && !Connected.slot.waitChip && !slot.waitChip
			                         && Connected.slot.gravity && slot.gravity;
		}

		IEnumerator MoveChipsRoutine(float delay)
		{
            yield return new WaitForSeconds(delay);
            var wait_gravity = new WaitWhile(() => !SessionAssistant.main.CanIGravity());
			yield return wait_gravity;

			// The check is done again after waiting, because the chip may have been destroyed or
			// the output filled in the meantime.
			if (GetChip() == null || GetChip().destroing || Connected.GetChip() != null)
			{
				_moveCoroutineRef = null;
				yield break;
			}
            
			// _moveCoroutineRef stays set here; the output clears it after the chip arrives.
			Connected.Transfer(GetChip());
		}

		protected void Transfer(Chip chip)
		{
			StartCoroutine(TransferChipRoutine(chip));
		}

		IEnumerator TransferChipRoutine(Chip chip)
		{

            SessionAssistant.main.matching++;

            // Any animation already playing is remembered so it can resume after PortalOut.
            var prevChipAnim = string.Empty;
            if (chip.HasAnimatoion)
            {
                if (chip.AnimationIsPlaying)
                {
                    prevChipAnim = Utils.GetCurrAnimationName(chip.GetAnimation());
                }
                chip.PlayAnimation("PortalIn",false);

                if (chip.AnimationIsPlaying)
                {
                    var endTime = Time.time + chip.GetAnimation().GetClip("PortalIn").length;
                    // The wait ends when the clip length has passed or when the chip is gone or
                    // being destroyed.
                    yield return new WaitWhile(() => chip && !chip.destroing && Time.time < endTime);

                }
            }
            
            SessionAssistant.main.matching--;

            // The chip is placed in this slot before its state is checked.
            SetChip(chip);

            if (chip != null && !chip.destroing)
            {
                chip.transform.position = slot.transform.position;
                if (chip.HasAnimatoion)
                {
                    chip.PlayAnimation("PortalOut",false);
                    if (!string.IsNullOrEmpty(prevChipAnim))
                    {
                        chip.PlayAnimation(prevChipAnim);
                    }
                }
            }


			// Here Connected is the input portal, and this call lets it send its next chip.
			Connected.EndTransferChip();
		}

		public void EndTransferChip()
		{
			_moveCoroutineRef = null;
		}

		protected void SetChip(Chip chip)
		{
			slot.SetChip(chip);
		}

		public Chip GetChip()
		{
			return slot.GetChip();
		}
	}
}
