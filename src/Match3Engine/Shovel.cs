/*
 * Holds a collectible piece in place, unmatched and unreplaced, until it is cleared. Leaving the
 * pool resets its art, marks it friable and adds it to the field's shovel list. Entering the pool
 * or being destroyed removes it from that list. Clearing unlocks destruction and starts a
 * coroutine. If the level's collect logic takes the piece, it despawns at once. Otherwise it plays
 * its destroy animation and despawns when that ends.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine
{
    public class Shovel : ChipBehaviour
    {
        public SpriteRenderer Sr;
        public Sprite[] sprites;
        public int LockPower;

        private Chip _chip;

        private void Awake()
        {
            if (Sr == null) Sr = GetComponentInChildren<SpriteRenderer>();
            _chip = GetComponent<Chip>();
            _chip.chipType = "Nut";
        }

        private void OnDestroy()
        {
            matching = false;
            FieldAssistant.main.allShovels.Remove(this);
        }

        public override void OnPoolEnter()
        {
            base.OnPoolEnter();
            matching = false;
            _chip.StopAnimation();
            FieldAssistant.main.allShovels.Remove(this);
        }

        public override void OnPoolExit()
        {
            base.OnPoolExit();
            _chip.artRoot.transform.localPosition = Vector3.zero;
            _chip.artRoot.transform.localScale = Vector3.one;
            _chip.PlayAnimation("FadeIn");
            _chip.friable = true;
            _chip.lockMatch = true;
            _chip.lockReplace = true;
            FieldAssistant.main.allShovels.Add(this);
        }

        public override Chip GetChip()
        {
            return _chip;
        }

        private void ClearChipFunction()
        {
            _chip.lockDestroy = false;
            StartCoroutine(DestroyChipFunction());
        }

        private IEnumerator DestroyChipFunction()
        {
            // If lockDestroy is set again before the coroutine runs, the destruction is dropped
            // and the pending flag is cleared.
            if (_chip.lockDestroy) { _chip.destroing = false; yield break; }

            matching = true;

            // When the collect logic accepts the piece, it leaves the board at once with no crush
            // animation.
            if (SessionAssistant.logic.Collect(new CollectItemData(){id = _chip.id, item = transform, bornPos = transform.position}))
            {
                matching = false;

                _chip.ParentRemove();
                Despawn();
                yield break;
            }

            yield return StartCoroutine(DestroyChipNowRoutine());
        }

        private IEnumerator DestroyChipNowRoutine()
        {
            var anim = GetComponent<Animation>();

            _chip.PlayAnimation("Destroy");

            AudioAssistant.Shot("ChipCrush");
            yield return new WaitForSeconds(0.1f);

            // The piece leaves its slot 0.1 s in, while the animation keeps running until the
            // Animation component stops.
            matching = false;

            _chip.ParentRemove();
            var waitAnim = new WaitWhile(() => anim.isPlaying);
            yield return waitAnim;
            Despawn();
        }
    }
}
