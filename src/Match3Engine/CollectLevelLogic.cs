/*
 * Runs a level whose goal is to collect items. Initialize builds the goals from the field data,
 * from the Photo and Lizard mini logics and from tasks queued through AddCollectTask, adds a HUD
 * slot for each goal and stores them in _collecting. Collect credits a matching open goal right
 * away in collectedNow, while collected catches up only after a flying-chip or delayed coroutine,
 * which also updates the HUD. These coroutines raise SessionAssistant.main.processing while they
 * run and call TryFinishLevel at the end. Items that match no open goal go to OnCollectItem.
 * Running out of moves or time pauses the session and reports a failure after half a second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine {
    public class CollectLevelLogic : LevelLogic {
        /// <summary>
        /// collectedNow counts items credited at the moment Collect runs, collected counts items
        /// whose animation has landed, and need is the target.
        /// </summary>
        [Serializable]
        public class CollectingProgressData {
            public int id;
            public int collectedNow;
            public int collected;
            public int need;
        }

        private bool _wait;
        protected CollectingProgressData[] _collecting;
        /// <summary>
        /// Read only inside Initialize, so tasks added afterwards never become goals.
        /// </summary>
        protected List<CollectingProgressData> _extraCollectList;

        /// <summary>
        /// Invoked at the end of Initialize, once _collecting holds the final goals.
        /// </summary>
        public Action OnInitialized;

        public CollectingProgressData[] Collecting {
            get { return _collecting; }
            // Replacing the array also redraws every goal's HUD slot.
            set {
                _collecting = value;
                UpdateCollectingDataInHUD();
            }
        }

        public override bool IsPlaying {
            get { return true; }
        }

        /// <summary>
        /// Uses collected, so the level counts as complete only after the last animation has landed
        /// and every mini logic is complete.
        /// </summary>
        public override bool IsComplete {
            get {
                for (int i = 0; i < _collecting.Length; i++) {
                    if (_collecting[i].collected < _collecting[i].need) {
                        return false;
                    }
                }
                return IsAllMiniLogicsComplete();
            }
        }

        /// <summary>
        /// Uses collectedNow, so it turns true as soon as the last item is credited, before its
        /// animation ends.
        /// </summary>
        private bool IsCompleteNow {
            get {
                for (int i = 0; i < _collecting.Length; i++) {
                    if (_collecting[i].collectedNow < _collecting[i].need) {
                        return false;
                    }
                }
                return IsAllMiniLogicsComplete();
            }
        }

        /// <summary>
        /// Returns the ids of goals still short in collectedNow. With lowProbability set, only ids
        /// whose ChipSet weight is below 100 are kept, which includes ids ChipSet does not hold,
        /// since those report -1.
        /// </summary>
        public List<int> GetNeedCollectList(bool lowProbability = false) {
            List<int> result = new List<int>();
            if (lowProbability) {
                foreach (CollectingProgressData data in _collecting) {
                    if(data.collectedNow < data.need && ChipSet.GetChipProbability(data.id) < 100) {
                        result.Add(data.id);
                    }
                }
            }
            else {
                foreach(CollectingProgressData data in _collecting) {
                    if (data.collectedNow < data.need) {
                        result.Add(data.id);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Walks ids 0 to 6 and returns each one that has no open goal. Example: an open goal for
        /// id 2 and a finished goal for id 3 give 0, 1, 3, 4, 5, 6.
        /// </summary>
        public List<int> GetNotCollectedList() {
            List<int> notCollected = new List<int>();
            for (int i = 0; i < 7; i++) {
                bool check = false;
                foreach (CollectingProgressData data in _collecting) {
                    if (i == data.id && data.collectedNow < data.need) {
                        check = true;
                        break;
                    }
                }
                if (!check) {
                    notCollected.Add(i);
                }
            }
            return notCollected;
        }

        public override void Initialize(int levelNum, Match3Level.FieldData fd) {
            // Set before base.Initialize so the array is not null during that call.
            _collecting = new CollectingProgressData[0];
            base.Initialize(levelNum, fd);
            List<CollectingProgressData> collectingList = new List<CollectingProgressData>();
            // Goals are added in this fixed order, and the HUD slots below follow the same order.
            if (fd.fruitsBasketGoal != null) {
                collectingList.Add(new CollectingProgressData {
                    id = 53,
                    need = fd.fruitsBasketGoal.count,
                    collected = 0,
                    collectedNow = 0
                });
            }
            if (fd.bubbleGoal != null) {
                collectingList.Add(new CollectingProgressData {
                    id = 54,
                    need = fd.bubbleGoal.count,
                    collected = 0,
                    collectedNow = 0
                });
            }
            if (fd.turtleGoal != null) {
                collectingList.Add(new CollectingProgressData {
                    id = 52,
                    need = fd.turtleGoal.count,
                    collected = 0,
                    collectedNow = 0
                });
            }
            if (fd.snailGoal != null) {
                collectingList.Add(new CollectingProgressData {
                    id = 50,
                    need = fd.snailGoal.count,
                    collected = 0,
                    collectedNow = 0
                });
            }
            if (fd.jam != null) {
                // The jam goal's need is the jam total from the field data.
                collectingList.Add(new CollectingProgressData {
                    id = 8,
                    need = fd.jam.total,
                    collected = 0,
                    collectedNow = 0
                });
            }
            if (fd.goal3 != null) {
                collectingList.Add(new CollectingProgressData {
                    id = fd.goal3.colorId,
                    need = fd.goal3.count,
                    collected = 0,
                    collectedNow = 0
                });
            }
            if (fd.goal2 != null) {
                collectingList.Add(new CollectingProgressData {
                    id = fd.goal2.colorId,
                    need = fd.goal2.count,
                    collected = 0,
                    collectedNow = 0
                });
            }
            if (fd.goal1 != null) {
                collectingList.Add(new CollectingProgressData {
                    id = fd.goal1.colorId,
                    need = fd.goal1.count,
                    collected = 0,
                    collectedNow = 0
                });
            }
            if (fd.starGoal2 != null) {
                collectingList.Add(new CollectingProgressData {
                    id = fd.starGoal2.colorId,
                    need = fd.starGoal2.count,
                    collected = 0,
                    collectedNow = 0
                });
            }
            if (fd.starGoal1 != null) {
                collectingList.Add(new CollectingProgressData {
                    id = fd.starGoal1.colorId,
                    need = fd.starGoal1.count,
                    collected = 0,
                    collectedNow = 0
                });
            }
            int coinsCount = 0;
            // Counts every cell whose mud string contains "coins"; all of them become one goal
            // with id 12.
            foreach(Match3Level.LineData line in fd.lines) {
                foreach(Match3Level.CellData cell in line.cells) {
                    if (!string.IsNullOrEmpty(cell.mud) && cell.mud.Contains("coins")) {
                        coinsCount++;
                    }
                }
            }
            if (coinsCount > 0) {
                collectingList.Add(new CollectingProgressData {
                    id = 12,
                    need = coinsCount,
                    collected = 0,
                    collectedNow = 0
                });
            }
            // Reads _miniLogics after base.Initialize has run; Photo and Lizard mini logics each
            // add a goal sized by their NeedCollectCount.
            if (_miniLogics.Count > 0) {
                foreach (LevelMiniLogic mini in _miniLogics) {
                    if (mini is PhotoMiniLogic) {
                        collectingList.Add(new CollectingProgressData {
                            id = 11,
                            need = (mini as PhotoMiniLogic).NeedCollectCount,
                            collected = 0,
                            collectedNow = 0
                        });
                    }
                    else if(mini is LizardMiniLogic) {
                        collectingList.Add(new CollectingProgressData {
                            id = 15,
                            need = (mini as LizardMiniLogic).NeedCollectCount,
                            collected = 0,
                            collectedNow = 0
                        });
                    }
                }
            }
            if (_extraCollectList != null && _extraCollectList.Count > 0) {
                // The queued objects themselves are added, so their owners can still change them.
                // HoneyMiniLogic, for example, raises need on its own goal.
                collectingList.AddRange(_extraCollectList);
            }
            //Lock replace to basic color id
            _lockReplaceIds = new List<int>();
            foreach (CollectingProgressData data in collectingList) {
                // The result depends on what ChipSet holds at this moment: only goal ids of 5 or
                // less that ChipSet lacks are locked.
                if (data.id <= 5 && !ChipSet.HasChip(data.id)) {
                    _lockReplaceIds.Add(data.id);
                }
            }
            //HUD
            for (int i = 0; i < collectingList.Count; i++) {
                // Adds one HUD slot per goal, in list order.
                HUDController.Instance.AddSlotToCollectPanel(collectingList[i].id, collectingList[i].need);
            }
            _collecting = collectingList.ToArray();
            if (OnInitialized != null) {
                OnInitialized.Invoke();
            }
        }
        
        public void AddCollectTask(CollectingProgressData data) {
            // The list is created on first use.
            if (_extraCollectList == null) {
                _extraCollectList = new List<CollectingProgressData>();
            }
            _extraCollectList.Add(data);
        }

        /// <summary>
        /// Only the first goal with this id that is still open gets credit. Manual items count as
        /// collected at once, simple ones after 0.1 s, and all others after a flying animation.
        /// Example: need 3 and collectedNow 2 become 3, and IsCompleteNow may then lock input.
        /// </summary>
        public override bool Collect(CollectItemData data) {
            foreach (CollectingProgressData collData in _collecting) {
                if (collData.id == data.id && collData.collectedNow < collData.need) {
                    collData.collectedNow++;
                    if (data.manual) {
                        collData.collected++;
                    }
                    else if (data.simple) {
                        StartCoroutine(CollectChipSimpleRoutine(null, data.id, 1, 0.1f));
                    }
                    else {
                        StartCoroutine(CollectChipRoutine(data));
                    }
                    // Input locks as soon as the final item is credited, so no further move can
                    // start while the animations finish.
                    if (IsCompleteNow) {
                        ControlAssistant.LockInput(); //<= COMPLETE! sorry..
                    }
                    return true;
                }
            }

            // No open goal matched, so the item goes to OnCollectItem, which ColorBottleMiniLogic
            // sets. Without a handler the result is false.
            return OnCollectItem != null && OnCollectItem.Invoke(data);
        }

        private IEnumerator CollectChipRoutine(CollectItemData data) {
            // processing stays raised until the counter lands, because the coroutine below is
            // awaited.
            SessionAssistant.main.processing++;
            Vector3? slotPos = HUDController.Instance.GetCollectPanelSlotPos(data.id);
            // Without a slot position there is no flight and no collected update for this item,
            // but processing is still lowered.
            if (slotPos != null) {
                GameObject flyChip = null;
                if(data.objGenerator != null) {
                    flyChip = data.objGenerator.Invoke();
                }
                else {
                    flyChip = CopyChip(data.item);
                }
                flyChip.transform.position = data.bornPos;
                // FlyTo returns the flight duration, which is passed on as the delay for the
                // counter update.
                float animDuration = flyChip.GetComponent<FlyAnimation>().FlyTo((Vector3)slotPos, 1f, 1f);
                AudioAssistant.Shot("MatchFly", 0.4f);
                yield return StartCoroutine(AddCollectSlotValue(flyChip, data.id, 1, animDuration));
            }
            SessionAssistant.main.processing--;
            // processing is lowered before TryFinishLevel, so that check sees this routine as
            // finished.
            TryFinishLevel();
        }

        /// <summary>
        /// Copies the chip's first SpriteRenderer, and that renderer's first child as a shell if
        /// one exists, onto a pooled CollectChip effect. The effect's child renderer is hidden when
        /// there is no shell.
        /// </summary>
        private GameObject CopyChip(Transform chip) {            
            SpriteRenderer back = chip.GetComponentInChildren<SpriteRenderer>();
            SpriteRenderer shell = null;
            if(back.transform.childCount > 0) {
                shell = back.transform.GetChild(0).GetComponent<SpriteRenderer>();
            }
            EffectBase go = MonoSingleton<PoolManager>.Instance.CollectChip_Pool.GetObject();
            SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
            SpriteRenderer child = sr.transform.GetChild(0).GetComponent<SpriteRenderer>();
            child.enabled = shell != null;
            if (shell) {
                child.color = shell.color;
                child.sprite = shell.sprite;
                child.transform.localPosition = shell.transform.localPosition;
                child.transform.localScale = shell.transform.localScale;
            }
            sr.color = back.color;
            sr.sprite = back.sprite;
            go.Spawn(null, chip.transform.position);
            go.transform.localScale = chip.transform.localScale;
            return go.gameObject;
        }

        private IEnumerator AddCollectSlotValue(GameObject go, int slotId, int count, float delay) {
            // Fires 0.2 s before the flight ends. Example: a 1 s flight updates the counter after
            // 0.8 s.
            yield return new WaitForSeconds(delay - 0.2f);
            foreach (CollectingProgressData data in _collecting) {
                // Adds count to every goal with this id, unlike Collect, which credits only the
                // first.
                if (data.id == slotId) {
                    data.collected += count;
                    HUDController.Instance.SetCollectPanelSlotData(slotId, data.collected, data.need);
                    if(go != null) {
                        // Pooled objects go back to their pool, and anything else is destroyed.
                        IUnityPoolable poolable = go.GetComponent<IUnityPoolable>();
                        if(poolable != null) {
                            poolable.Despawn();
                        }
                        else {
                            Destroy(go);
                        }                        
                    }
                }
            }
        }

        /// <summary>
        /// The same counter update as above, but after a fixed delay and with no flying object.
        /// Collect passes null for the object.
        /// </summary>
        private IEnumerator CollectChipSimpleRoutine(GameObject go, int slotId, int count, float delay) {
            SessionAssistant.main.processing++;
            WaitForSeconds wait = new WaitForSeconds(delay);
            yield return wait;
            foreach (CollectingProgressData data in _collecting) {
                if (data.id == slotId) {
                    data.collected += count;
                    HUDController.Instance.SetCollectPanelSlotData(slotId, data.collected, data.need);
                    if (go != null) {
                        Destroy(go);
                    }
                }
            }
            SessionAssistant.main.processing--;
            TryFinishLevel();
        }

        /// <summary>
        /// Pushes collected and need for every goal to the HUD.
        /// </summary>
        public void UpdateCollectingDataInHUD() {
            foreach (CollectingProgressData data in _collecting) {
                HUDController.Instance.SetCollectPanelSlotData(data.id, data.collected, data.need);
            }
        }

        protected override IEnumerator NoMovesRoutine() {
            SessionAssistant.main.PauseSession();
            yield return new WaitForSeconds(0.5f);
            _finishHandler.OnLevelWasFailed();
        }

        protected override IEnumerator NoTimeRoutine() {
            SessionAssistant.main.PauseSession();
            yield return new WaitForSeconds(0.5f);
            _finishHandler.OnLevelWasFailed();
        }
    }
}
