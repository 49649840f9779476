/*
 * Keeps fireworks coming onto the field. Whenever fewer fireworks than the configured maximum are
 * cached, it adds chip 11 to ChipSet with the configured chance and subscribes to
 * SlotGenerator.OnChipGenerated. Once the count reaches the maximum, it removes that chip and
 * unsubscribes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Match3Level;

namespace Match3Engine
{
    public class FireworkMiniLogic : LevelMiniLogic
    {
        //elements
        int _bornChance;
        int _maxOnField;

        bool _waitForGeneration;

        List<MonoBehaviour> _fireworks;

        public override void Initialize(FieldData fd)
        {
            base.Initialize(fd);

            _complete = true;

            _bornChance = fd.helpBonusChips.chance;
            _maxOnField = fd.helpBonusChips.max;

            _fireworks = FieldAssistant.main.ForceCachedItemsList(typeof(Firework));
        }

        public override void ResetAll()
        {
            base.ResetAll();

            // With a maximum of 0 the check in Update never passes, so after a reset no fireworks
            // are offered.
            _bornChance = 0;
            _maxOnField = 0;
        }

        void ChipGenerationHandler(SlotGenerator sg)
        {
            if (_waitForGeneration && (_fireworks.Count >= _maxOnField))
            {
                ChipSet.RemoveChip(11);
                SlotGenerator.OnChipGenerated -= ChipGenerationHandler;
                _waitForGeneration = false;
            }
        }

        void Update()
        {
            // _waitForGeneration keeps the handler from being subscribed more than once. For
            // example, with max 2 and one firework cached, chip 11 is added; when a generation
            // brings the count to 2, the chip is removed until the count drops again.
            if (_fireworks.Count < _maxOnField && _waitForGeneration == false)
            {
                _waitForGeneration = true;
                if (!ChipSet.HasChip(11))
                {
                    ChipSet.AddExtraChip(11, _bornChance);
                }
                SlotGenerator.OnChipGenerated += ChipGenerationHandler;
            }
        }

        void OnDestroy()
        {
            // The event is static, so the handler has to be detached here or the event keeps a
            // reference to this object.
            SlotGenerator.OnChipGenerated -= ChipGenerationHandler;
        }
    }
}
