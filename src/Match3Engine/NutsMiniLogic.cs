/*
 * Keeps nut pieces coming while fewer than the maximum are on the field. When the count is below
 * max, Update adds chip id 6 to the chip set with the configured chance and listens for generated
 * chips. Once a generation happens with the count at the max, the handler removes that chip id and
 * stops listening, and Update can start the cycle again later.
 */
using UnityEngine;

namespace Match3Engine
{
	public class NutsMiniLogic : LevelMiniLogic
	{
		private int _bornChance;
		private int _maxOnField;

		private bool _waitForGeneration;

		public override void Initialize(Match3Level.FieldData fd)
		{
			base.Initialize(fd);
			this._complete = true;

			this._bornChance = fd.nuts.chance;
			this._maxOnField = fd.nuts.max;
		}

		public override void ResetAll()
		{
			base.ResetAll();

			this._bornChance = 0;
			this._maxOnField = 0;
		}

		private void ChipGenerationHandler(SlotGenerator sg)
		{
			if (this._waitForGeneration && FieldAssistant.main.allNuts.Count >= this._maxOnField)
			{
				ChipSet.RemoveChip(6);
				SlotGenerator.OnChipGenerated -= this.ChipGenerationHandler;
				this._waitForGeneration = false;
			}
		}

		private void Update()
		{
			// _waitForGeneration stops Update from subscribing the handler more than once per
			// cycle.
			if (FieldAssistant.main.allNuts.Count < this._maxOnField && !this._waitForGeneration)
			{
				this._waitForGeneration = true;
				if (!ChipSet.HasChip(6))
				{
					ChipSet.AddExtraChip(6, this._bornChance);
				}
				SlotGenerator.OnChipGenerated += this.ChipGenerationHandler;
			}
		}

		/// <summary>
		/// Unsubscribes from the static event so a destroyed component is no longer called.
		/// </summary>
		private void OnDestroy()
		{
			SlotGenerator.OnChipGenerated -= this.ChipGenerationHandler;
		}
	}
}
