/*
 * Spreads honey after any move in which no honey was removed. Initialize caches the Honey items
 * and, when the field data has yogurt, registers a collect goal with id 16 whose need is the
 * starting honey count. MainRoutine polls every frame. When the moves count drops, it waits until
 * the session allows waiting plus 0.3 s, and if no honey was cleared it grows honey onto one
 * random eligible neighbor, raising the goal's need when that goal exists.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Match3Engine {
    public class HoneyMiniLogic : LevelMiniLogic {
        private int _prevMovesCount;
        private int _prevHoneyCount;
        private List<MonoBehaviour> _cachedHoneyList;
        private bool _plague;
        private CollectLevelLogic.CollectingProgressData _collectedData;
        private List<Slot> _avalableHoneyMoveSlots = new List<Slot>();

        public int HoneyCount {
            get { return _cachedHoneyList == null ? 0 : _cachedHoneyList.Count; }
        }

        public override void Initialize(Match3Level.FieldData fd) {
            base.Initialize(fd);
            _complete = true;
            // A snapshot of the moves count; a later drop below it marks a spent move.
            _prevMovesCount = SessionAssistant.MovesCount;
            if (FieldAssistant.main.HasCachedItems(typeof(Honey))) {
                _cachedHoneyList = FieldAssistant.main.GetCachedItems(typeof(Honey));
                _prevHoneyCount = _cachedHoneyList.Count;
                _plague = fd.yogurt != null;
                if (_plague && SessionAssistant.logic != null) {
                    // The same object is kept here, so need can grow later and the HUD can be
                    // refreshed.
                    _collectedData = new CollectLevelLogic.CollectingProgressData {
                        id = 16,                    
                        collected = 0,
                        collectedNow = 0,
                        need = _cachedHoneyList.Count
                    };
                    SessionAssistant.logic.AddCollectTask(_collectedData);
                }
                StartCoroutine(MainRoutine());
            }
        }

        public override void ResetAll() {
            base.ResetAll();
            _prevMovesCount = 0;
            _prevHoneyCount = 0;
        }

        protected override IEnumerator MainRoutine() {
            if (_cachedHoneyList == null) {
                yield break;
            }
            while (true) {
                // With no moves left, one extra frame passes, but the checks below still run.
                if(SessionAssistant.MovesCount <= 0) {
                    yield return 0;
                }
                // A rise in moves, such as from extra moves, only updates the snapshot and never
                // spreads honey.
                if (SessionAssistant.MovesCount > _prevMovesCount) {
                    _prevMovesCount = SessionAssistant.MovesCount;
                }
                // Example: moves falling from 10 to 9 snapshot the honey count and start the wait.
                if (SessionAssistant.MovesCount < _prevMovesCount) {
                    _prevMovesCount = SessionAssistant.MovesCount;
                    _prevHoneyCount = _cachedHoneyList.Count;
                    WaitWhile wait = new WaitWhile(() => !SessionAssistant.main.CanIWait());
                    yield return wait;
                    yield return new WaitForSeconds(0.3f);
                    // Example: 4 honey before the move and 3 after means honey was cleared, so
                    // nothing spreads.
                    if (_cachedHoneyList.Count >= _prevHoneyCount) {
                        _avalableHoneyMoveSlots.Clear();
                        foreach (Honey honey in _cachedHoneyList) {
                            foreach (Side side in Utils.straightSides) {
                                // Eligible slots are straight neighbors with a chip but no
                                // transporter, snail or honey. Slots with a blocking shell, slots
                                // waiting for a chip and Lizard chips are skipped. A slot next to
                                // two honeys is listed twice, which doubles its odds.
                                if (honey.slot[side] != null && honey.slot[side].GetTransporter() == null && honey.slot[side].GetSnail() == null && honey.slot[side].GetHoney() == null && honey.slot[side].GetChip() != null) {
                                    if (honey.slot[side].GetChip().shell && honey.slot[side].GetChip().shell.blocker) {
                                        continue;
                                    }
                                    if (honey.slot[side].waitChip || honey.slot[side].GetChip().chipType == "Lizard") { 
                                        continue;
                                    }
                                    _avalableHoneyMoveSlots.Add(honey.slot[side]);
                                }
                            }
                        }
                        if (_avalableHoneyMoveSlots.Count > 0) {
                            Slot rndSlot = _avalableHoneyMoveSlots[Random.Range(0, _avalableHoneyMoveSlots.Count)];
                            FieldAssistant.main.GetNewHoney(rndSlot.x, rndSlot.y, rndSlot.transform.position, true);
                            if (_plague) {
                                // Each new honey adds one to the goal's need, so the goal still
                                // requires clearing all honey.
                                _collectedData.need++;
                                SessionAssistant.logic.UpdateCollectingDataInHUD();
                            }
                        }
                    }
                }
                yield return 0;
            }
        }
    }
}
