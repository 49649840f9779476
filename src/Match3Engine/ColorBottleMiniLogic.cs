/*
 * Routes collected chips that no collect goal takes into color bottles on the field. Initialize
 * marks this mini logic complete, installs its handler as SessionAssistant.logic.OnCollectItem in
 * place of any earlier one, and caches every ColorBottle item. When a chip matches a bottle, the
 * bottle reserves one unit, a copy of the chip flies to it, and the bottle then fills while
 * session processing stays raised.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine {
    public class ColorBottleMiniLogic : LevelMiniLogic {
        private List<MonoBehaviour> _cachedBottles = new List<MonoBehaviour>();

        public override void Initialize(Match3Level.FieldData fd) {
            base.Initialize(fd);
            _complete = true;
            SessionAssistant.logic.OnCollectItem = ChipCollectHandler;
            _cachedBottles = FieldAssistant.main.ForceCachedItemsList(typeof(ColorBottle));
        }

        private bool ChipCollectHandler(CollectItemData data) {            
            for (int i = 0; i < _cachedBottles.Count; i++) {
                ColorBottle colorBottle = _cachedBottles[i] as ColorBottle;
                // Takes the first bottle of the chip's color that is not fully reserved. The unit
                // is reserved before the flight, so the next chip already sees the updated
                // FullReserve.
                if (colorBottle.ItSameColor(data.id) && !colorBottle.FullReserve) {
                    colorBottle.ReserveCapacity(1f);
                    StartCoroutine(CollectChipRoutine(colorBottle, data));
                    return true;
                }
            }
            // false tells CollectLevelLogic.Collect that the item was not taken.
            return false;
        }

        private IEnumerator CollectChipRoutine(ColorBottle bottle, CollectItemData data) {
            SessionAssistant.main.processing++;
            GameObject flyChip = null;
            if (data.objGenerator != null) {
                flyChip = data.objGenerator.Invoke();
            }
            else {
                flyChip = CopyChip(data.item);
            }
            flyChip.transform.position = data.bornPos;
            flyChip.transform.position = data.bornPos;
            float animDuration = flyChip.GetComponent<FlyAnimation>().FlyTo(bottle.transform.position, 1f, 1f);
            AudioAssistant.Shot("MatchFly", 0.4f);
            // Waits for the whole flight, then returns the chip to its pool or destroys it.
            yield return new WaitForSeconds(animDuration);
            IUnityPoolable poolable = flyChip.GetComponent<IUnityPoolable>();
            if (poolable != null) {
                poolable.Despawn();
            }
            else {
                Destroy(flyChip);
            }
            bottle.FillIn(1f);
            // Waits until the bottle finishes processing. When no moves are left, it also waits
            // until the bottle is destroyed or no longer Filled, keeping processing raised through
            // that time.
            while (bottle.IsProcessing()) { yield return 0; }
            if (SessionAssistant.logic.MovesCount == 0) {
                while (!bottle.destroyed && bottle.Filled) { yield return 0; }
            }
            SessionAssistant.main.processing--;
        }

        /// <summary>
        /// Copies only the chip's first SpriteRenderer onto a pooled CollectRollerChip effect, with
        /// no shell.
        /// </summary>
        private GameObject CopyChip(Transform chip) {
            SpriteRenderer back = chip.GetComponentInChildren<SpriteRenderer>();
            EffectBase go = MonoSingleton<PoolManager>.Instance.CollectRollerChip_Pool.GetObject();
            SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
            sr.color = back.color;
            sr.sprite = back.sprite;
            go.Spawn(null, chip.transform.position);
            go.transform.localScale = chip.transform.localScale;
            return go.gameObject;
        }
    }
}
