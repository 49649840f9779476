/*
 * Keeps jam on the field within the limits in fd.jam. Initialize places one juice at a random slot
 * if none exists, or otherwise counts the existing ones as born. Each frame, while fewer than the
 * total have been born and the field holds fewer than the maximum, Update hooks a one-shot handler
 * into SlotGenerator. The handler spawns a juice at a generator whose target slot is empty, with
 * the configured percent chance. The mini logic becomes complete once the born count reaches the
 * total.
 */
using UnityEngine;

namespace Match3Engine {
    public class JuiceMiniLogic : LevelMiniLogic {
        private int _bornChance;
        private int _maxOnField;
        private int _total;
        private int _bornCount;
        private bool _waitForGeneration;

        public override void Initialize(Match3Level.FieldData fd) {
            base.Initialize(fd);
            if(fd.jam == null) {
                // Without jam data every limit stays 0, so Update never generates juice.
                return;
            }
            _bornChance = fd.jam.chance;
            _maxOnField = fd.jam.max;
            _total = fd.jam.total;
            if (FieldAssistant.main.allJuices.Count == 0) {
                AddJuiceInRandPos();
            }
            else {
                _bornCount = FieldAssistant.main.allJuices.Count;
            }
        }

        public override void ResetAll() {
            base.ResetAll();
            _bornChance = 0;
            _maxOnField = 0;
            _total = 0;
            _bornCount = 0;
        }

        /// <summary>
        /// Any call clears _complete, and a non-null juice also lowers the born count so Update can
        /// replace it.
        /// </summary>
        public void HideJuice(Juice juice) {
            if (juice) {
                _bornCount--;
            }
            _complete = false;
        }

        private void Update() {
            // _waitForGeneration keeps the handler from being hooked more than once. Generation
            // starts when no juice is on the field, or when some juice sits in a row with y below
            // half the field height.
            if(!_waitForGeneration && _bornCount < _total && FieldAssistant.main.allJuices.Count < _maxOnField) {
                if(FieldAssistant.main.allJuices.Count == 0) {
                    AddJuiceManualGenAction();
                }else
                foreach (Juice juice in FieldAssistant.main.allJuices) {
                    if (juice.GetChip().parentSlot.slot.y < FieldAssistant.main.field.height / 2) {
                        AddJuiceManualGenAction();
                        break;
                    }
                }
            }
            // Complete again once the born count reaches the total, for example after HideJuice.
            if(!_complete && _bornCount >= _total) {
                _complete = true;
            }
        }

        private void AddJuiceManualGenAction() {
            _waitForGeneration = true;
            SlotGenerator.GenerationHandler += ManualJuiceGeneration;
        }

        private void ManualJuiceGeneration(SlotGenerator slotGen) {
            // Skips generators whose target slot already holds a chip, so the handler stays hooked
            // for later calls.
            if (slotGen.slotForChip.GetChip()) {
                return;
            }
            // Example: a chance of 25 skips whenever the roll times 100 exceeds 25, so about a
            // quarter of the calls spawn.
            if(Random.value * 100f > _bornChance) {
                return;
            }
            _waitForGeneration = false;
            // Unhooks after a single spawn, so each hook yields one juice.
            SlotGenerator.GenerationHandler -= ManualJuiceGeneration;
            FieldAssistant.main.GetNewJuice(slotGen.slot.x, slotGen.slot.y, 
                slotGen.transform.position + new Vector3(0, 0.2f, 0), 0, 0);
            _bornCount++;
        }

        public void AddJuiceInBubble() {
            _bornCount++;
        }

        public void RemoveJuiceFromBubble() {
            _bornCount--;
        }

        public int GetBornCount() {
            return _bornCount;
        }

        private void AddJuiceInRandPos() {
            // Clears any chip on the chosen slot before placing the juice there.
            Slot slot = FieldAssistant.main.GetRandomSlotToReplaceChip(true, true);
            if (slot != null) {
                if (slot.GetChip()) { 
                    slot.GetChip().HideChip();
                }
                FieldAssistant.main.GetNewJuice(slot.x, slot.y, slot.transform.position, 0, 0);
                _bornCount++;
            }
        }

        private void OnDestroy() {
            // The handler list is static, so it must be unhooked here or it keeps calling into
            // this destroyed object.
            SlotGenerator.GenerationHandler -= ManualJuiceGeneration;
        }
    }
}
