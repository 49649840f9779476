/*
 * Runs a pooled lizard piece. It sits in the field cache while out of the pool. Hiding is handed
 * to LizardMiniLogic. When destroyed, the lizard is offered to the level goal and despawned if the
 * logic accepts; otherwise an error is logged and it stays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class Lizard : ChipBehaviour
    {
        public SpriteRenderer Sr;
        public Sprite[] sprites;
        public Sprite[] frames;

        Chip _chip;

        void Awake()
        {
            if (!Sr)
            {
                Sr = GetComponentInChildren<SpriteRenderer>();
            }
            _chip = GetComponent<Chip>();
            _chip.chipType = "Lizard";
            _chip.onHide = OnHideChip;
        }

        void OnDestroy()
        {
            matching = false;
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public override void OnPoolEnter()
        {
            base.OnPoolEnter();
            matching = false;
            _chip.StopAnimation();
            StopAllCoroutines();
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public override void OnPoolExit()
        {
            base.OnPoolExit();
            // Only replace is locked, so lizards can still be swapped, matched and moved by
            // gravity.
            _chip.lockReplace = true;

            _chip.artRoot.transform.localPosition = Vector3.zero;
            _chip.artRoot.transform.localScale = Vector3.one;
            _chip.PlayAnimation("FadeIn", false);
            FieldAssistant.main.CacheItem(this);
        }

        public override Chip GetChip() => _chip;

        bool OnHideChip()
        {
            SessionAssistant.logic.GetMiniLogic<LizardMiniLogic>().HideLizard(this);

            return true;
        }

        /// <summary>
        /// Starts the same destruction as a normal hit. Unlike Nut, it does not clear lockDestroy
        /// first.
        /// </summary>
        void ClearChipFunction()
        {
            StartCoroutine(DestroyChipFunction());
        }

        IEnumerator DestroyChipFunction()
        {
            // A destroy-locked lizard cancels the request and survives.
            if (_chip.lockDestroy)
            {
                _chip.destroing = false;
                yield break;
            }

            matching = true;

            var logic = SessionAssistant.logic;
            var logicItem = new CollectItemData
            {
                id = 15,
                item = transform,
                bornPos = transform.position,
                objGenerator = () => MonoSingleton<PoolManager>.Instance.CollectLizard_Pools[_chip.id].GetObject().Spawn(null, Vector3.down * 100.0f).gameObject
            };

            if (logic.Collect(logicItem))
            {
                AudioAssistant.Shot("JamBottom");

                // Stops the lizard from turning into a powerup when it leaves.
                _chip.collapseToPowerup = false;
                matching = false;
                _chip.ParentRemove();
                Despawn();
            }
            else
            {
                Debug.Log("<color=red>Error - Not Collect Lizard!</color>");
                matching = false;
            }
        }
    }
}
