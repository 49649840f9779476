/*
 * Drives a berry chip that is given the type "BerryWS" and cannot be replaced. It registers itself
 * in the field's item cache when it leaves the pool, and unregisters when it returns to the pool
 * or is destroyed. Clearing runs ClearChipFunction, then DestroyChipFunction. If the session logic
 * collects the item, the chip despawns at once. Otherwise DestroyChipNowRoutine plays the destroy
 * animation and a crush effect before despawning.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
namespace Match3Engine {
    public sealed class BerryWithStar : ChipBehaviour {
        public SpriteRenderer Sr;
        public Sprite[] sprites;
        
        private Chip _chip;

        private void Awake() {
            if (!Sr) {
                Sr = GetComponentInChildren<SpriteRenderer>();
            }

            _chip = GetComponent<Chip>();
            _chip.chipType = "BerryWS";
            _chip.lockReplace = true;
        }

        private void OnDestroy() {
            matching = false;
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public override void OnPoolEnter() {
            base.OnPoolEnter();
            matching = false;
            // Kills sprite tweens and stops the chip animation, so a pooled chip carries no
            // running motion into its next use.
            Sr.DOKill();
            _chip.StopAnimation();
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public override void OnPoolExit() {
            base.OnPoolExit();
            // Restores the art root to its neutral position and scale before FadeIn, because a
            // reused chip may still hold the transform from its last life.
            _chip.artRoot.transform.localPosition = Vector3.zero;
            _chip.artRoot.transform.localScale = Vector3.one;
            _chip.PlayAnimation("FadeIn");
            _chip.lockReplace = true;
            
            FieldAssistant.main.CacheItem(this);
        }

        public override Chip GetChip() {
            return _chip;
        }

        private void ClearChipFunction() {
            _chip.lockDestroy = false;
            StartCoroutine(DestroyChipFunction());
        }

        private IEnumerator DestroyChipFunction() {
            // A locked chip is not destroyed: destroing is cleared and the routine ends without
            // touching the chip.
            if (_chip.lockDestroy) {
                _chip.destroing = false;
                yield break;
            }
            _chip.collapseToPowerup = false;
            matching = true;
            var logic = SessionAssistant.logic;
            // The collect id is 47 when every berry is collected; otherwise it is 40 plus the chip
            // id, e.g. chip id 3 gives 43.
            var options = new CollectItemData {
                id = BerryWithStarMiniLogic.CollectAllBerries ? 47 : 40 + _chip.id,
                item = transform,
                bornPos = transform.position
            };
            // When Collect accepts the item, the chip is detached and despawned at once, with no
            // destroy animation.
            if (logic.Collect(options)) {
                AudioAssistant.Shot("ChipCrush");
                matching = false;
                _chip.ParentRemove();
                Despawn();
                yield break;
            }
            yield return StartCoroutine(DestroyChipNowRoutine());
        }

        private IEnumerator DestroyChipNowRoutine() {
            _chip.PlayAnimation("Destroy");
            AudioAssistant.Shot("ChipCrush");
            // The chip id indexes BerryCrushEffect_Pools, so only ids up to 5 spawn a crush
            // effect.
            if (_chip.id <= 5) {
                MonoSingleton<PoolManager>.Instance.BerryCrushEffect_Pools[_chip.id].GetObject().Spawn(null, transform.position);
            }
            yield return new WaitForSeconds(0.1f);
            matching = false;
            _chip.ParentRemove();
            // Despawn waits until the destroy animation finishes, so the pooled object is not
            // reused mid-animation.
            var wait_anim =new WaitWhile(() => _chip.AnimationIsPlaying);
            yield return wait_anim;
            Despawn();
        }
    }
}
