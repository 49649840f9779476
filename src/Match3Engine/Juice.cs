/*
 * Runs a collectable juice piece. It lives in a pool and is listed in
 * FieldAssistant.main.allJuices only while it is out of the pool. Once it comes to rest in a slot
 * that has a collector, it asks the session logic to collect it and despawns if the logic accepts.
 * Hiding is handed to JuiceMiniLogic.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine
{
    public class Juice : ChipBehaviour
    {
        public SpriteRenderer Sr;
        public Sprite[] sprites;

        Chip _chip;
        /// <summary>
        /// The last movement that started a collection attempt, so each movement tries only once.
        /// </summary>
        int _prevMovementId = -1;

        void Awake()
        {
            if (!Sr)
            {
                Sr = GetComponentInChildren<SpriteRenderer>();
            }
            _chip = GetComponent<Chip>();

            _chip.chipType = "Juice";
            _chip.onHide = OnHideChip;
        }

        void OnDestroy()
        {
            matching = false;
            FieldAssistant.main.allJuices.Remove(this);
        }

        void Update()
        {
            // Requires a new movement, a parent slot with a collector, and a chip that is neither
            // gravity-locked nor swapping.
            if (_chip.movementID != _prevMovementId &&
                _chip.parentSlot && !_chip.lockGravity && !_chip.swappingAnim && // объект не двигается
                _chip.parentSlot.slot && _chip.parentSlot.slot.GetCollector())
            {
                _prevMovementId = _chip.movementID;

                StartCoroutine(CollectChipFunction());
            }
        }

        public override void OnPoolEnter()
        {
            base.OnPoolEnter();
            matching = false;
            _chip.StopAnimation();
            // Stops collection routines that are still running, so a reused object starts clean.
            StopAllCoroutines();
            FieldAssistant.main.allJuices.Remove(this);
        }

        public override void OnPoolExit()
        {
            base.OnPoolExit();
            // Locks are set again on every exit from the pool, because pooled objects keep state
            // from their last use.
            _chip.lockDestroy = true;
            _chip.lockMatch = true;
            _chip.lockReplace = true;

            _chip.bonus = true;

            _chip.artRoot.transform.localPosition = Vector3.zero;
            _chip.artRoot.transform.localScale = Vector3.one;
            _chip.PlayAnimation("FadeIn", false);
            FieldAssistant.main.allJuices.Add(this);
        }

        public override Chip GetChip() => _chip;

        public void DestroyChipFunction()
        {
            // Cancels destruction, so matches and blasts never remove juice. It leaves only
            // through collection.
            _chip.destroing = false;
        }

        public void CollectJuice()
        {
            StartCoroutine(CollectChipFunction());
        }

        IEnumerator CollectChipFunction()
        {
            matching = true;
            // If Collect refuses, the juice stays in place. A later movement can retry.
            yield return new WaitForSeconds(0.2f); // wait for come to target

            var logic = SessionAssistant.logic;
            var logicItem = new CollectItemData
            {
                id = _chip.id,
                item = transform,
                bornPos = transform.position
            };

            if (logic.Collect(logicItem))
            {
                AudioAssistant.Shot("JamBottom");

                matching = false;
                _chip.ParentRemove();
                Despawn();
                yield break;
            }

            matching = false;
        }

        bool OnHideChip()
        {
            // Hiding is handled by JuiceMiniLogic, and true is returned to the chip.
            SessionAssistant.logic.GetMiniLogic<JuiceMiniLogic>().HideJuice(this);

            return true;
        }
    }
}
