/*
 * Runs the goal of freeing every gnome from jelly. Whenever the cached jelly count changes, it
 * checks each cached gnome's slot rectangle; if no jelly remains there, it crushes the gnome,
 * removes it from the cache and records a collect with id 11. A freed gnome flies to its HUD
 * collect slot, and a coroutine adds it to the collected count when the flight ends. Once the
 * collected count reaches the number of gnomes present at Initialize, a finish routine waits for
 * the gnome cache to empty and then asks the level logic to check completion.
 */
using UnityEngine;
using System.Collections;

namespace Match3Engine
{
    public class HiddenElemMiniLogic : LevelMiniLogic
    {
        private int _prevJelliesCount;
        private int _collectedCount;
        private int _needCount;
        protected int _prevMovesCount = -1;
        
        public int CollectedCount
        {
            get { return _collectedCount; }
        }

        public int NeedCollectCount
        {
            get { return _needCount; }
        }

        /// <summary>
        /// The goal counts as complete exactly when no gnome is left in the cache, and CollectGnome
        /// empties it one gnome at a time.
        /// </summary>
        public override bool IsComplete
        {
            get { return !FieldAssistant.main.HasCachedItems(typeof(Gnome)); }
        }
        
        public override void Initialize(Match3Level.FieldData fd)
        {
            base.Initialize(fd);

            // With no gnomes the counters keep their values, so with both at 0 the first playing
            // Update already starts FinishRoutine.
            if (!FieldAssistant.main.HasCachedItems(typeof(Gnome)))
            {
                return;
            }

            _needCount = FieldAssistant.main.GetCachedItems(typeof(Gnome)).Count;
            _collectedCount = 0;
            _prevJelliesCount = 0;
        }

        public override void ResetAll()
        {
            base.ResetAll();
            _prevMovesCount = -1;
            _prevJelliesCount = 0;
            _collectedCount = 0;
            _needCount = 0;
        }

        protected void Update()
        {
            if (IsPlaying && SessionAssistant.IsPlaying)
            {
                _prevMovesCount = SessionAssistant.MovesCount;

                if (_collectedCount >= _needCount)
                {
                    StartCoroutine(FinishRoutine());
                    return;
                }

                var currentJelliesCount = FieldAssistant.main.GetCachedItemsCount(typeof(Jelly));
                // The gnome scan runs only when the jelly count changes, not on every frame.
                if (currentJelliesCount != _prevJelliesCount)
                {
                    _prevJelliesCount = currentJelliesCount;
                    // The loop runs over a copy because CollectGnome removes gnomes from the cache
                    // during it.
                    var gnomes = FieldAssistant.main.GetCachedItems(typeof(Gnome)).ToArray();
                    foreach (Gnome g in gnomes)
                    {
                        var _jellyInside = false;
                        // The scan covers the gnome's rectangle including both ends, and both
                        // loops stop at the first jelly found.
                        for (int x = g.startX; x <= g.endX; x++)
                        {
                            for (int y = g.startY; y <= g.endY; y++)
                            {
                                var s = FieldAssistant.main.GetSlot(x, y);
                                if (s && s.GetJelly())
                                {
                                    _jellyInside = true;
                                    break;
                                }
                            }
                            if (_jellyInside)
                            {
                                break;
                            }
                        }
                        if (!_jellyInside)
                        {
                            g.Crush(false);
                            CollectGnome(g);
                        }
                    }
                }
            }
        }

        private void CollectGnome(Gnome gnome)
        {
            if (gnome == null)
            {
                return;
            }

            var collectPanelSlotPos = HUDController.Instance.GetCollectPanelSlotPos(11);
            // Taking the gnome out of the cache is what IsComplete and later scans depend on. The
            // collect with manual set is recorded before any animation starts.
            FieldAssistant.main.RemoveCachedItem(gnome);
            SessionAssistant.logic.Collect(new CollectItemData { id = 11, manual = true });

            if (collectPanelSlotPos != null)
            {
                var sr = gnome.GetComponent<SpriteRenderer>();
                // The sorting order is raised by 100 so the flying gnome draws above the field.
                sr.sortingOrder = sr.sortingOrder + 100;
                // Size 1 flies for 0.24, size 2 for 0.16, size 3 for 0.13 and any other size for
                // 0.48. The time FlyTo returns, plus 0.1, delays the count update.
                var animDuration = gnome.size == 1 ? 0.24f : gnome.size == 2 ? 0.16f : gnome.size == 3 ? 0.13f : 0.48f;
                var anim = gnome.GetComponent<FlyAnimation>();
                var reserveChangeTime = anim.FlyTo(collectPanelSlotPos.Value, animDuration, 1);

                AudioAssistant.Shot("MatchFly", 0.4f);
                StartCoroutine(AddCollectSlotValue(gnome.gameObject, 11, 1, reserveChangeTime + .1f));
            }
        }
        
        private IEnumerator AddCollectSlotValue(GameObject go, int slotId, int count, float delay)
        {
            // processing stays raised for the whole delay and is lowered only after the count, the
            // HUD and the object have been updated.
            SessionAssistant.main.processing++;
            var wait = new WaitForSeconds(delay);
            yield return wait;
            _collectedCount += count;
            HUDController.Instance.SetCollectPanelSlotData(slotId, _collectedCount, _needCount);
            Destroy(go);
            SessionAssistant.main.processing--;
        }

        private IEnumerator FinishRoutine()
        {
            _playing = false;
            while (!IsComplete)
            {
                // The check repeats once per frame.
                yield return 0;
            }
            SessionAssistant.logic.CheckComplete();
        }
    }
}
