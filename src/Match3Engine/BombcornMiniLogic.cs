/*
 * Keeps bombcorns spawning up to a field cap. While fewer than the max are on the field, Update
 * registers chip 9 with ChipSet at the configured chance and subscribes to chip generation. After
 * each generated chip, the handler removes chip 9 and unsubscribes once the cap is reached, and
 * the cycle restarts when the count falls again. With a max of 0, as after ResetAll, nothing is
 * spawned.
 */
using System;
using System.Collections.Generic;
using Match3Level;
using UnityEngine;

namespace Match3Engine
{
	public class BombcornMiniLogic : LevelMiniLogic
	{
		private int _bornChance;

		private int _maxOnField;

		private bool _waitForGeneration;

		private List<MonoBehaviour> _bombcorns;

		public override void Initialize(FieldData fd)
		{
			base.Initialize(fd);
			_complete = true;
			_bornChance = fd.cornSettings.chance;
			_maxOnField = fd.cornSettings.max;
			_bombcorns = FieldAssistant.main.ForceCachedItemsList(typeof(Bombcorn));
		}

		public override void ResetAll()
		{
			base.ResetAll();
			_bornChance = 0;
			_maxOnField = 0;
		}

		private void ChipGenerationHandler(SlotGenerator sg)
		{
			if (_waitForGeneration && _bombcorns.Count >= _maxOnField)
			{
				ChipSet.RemoveChip(9);
				SlotGenerator.OnChipGenerated -= ChipGenerationHandler;
				_waitForGeneration = false;
			}
		}

		private void Update()
		{
			if (_bombcorns.Count < _maxOnField && !_waitForGeneration)
			{
				_waitForGeneration = true;
				if (!ChipSet.HasChip(9))
				{
					ChipSet.AddExtraChip(9, _bornChance);
				}
				SlotGenerator.OnChipGenerated += ChipGenerationHandler;
			}
		}

		private void OnDestroy()
		{
			SlotGenerator.OnChipGenerated -= ChipGenerationHandler;
		}
	}
}
