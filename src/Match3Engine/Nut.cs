/*
 * Runs a pooled nut piece that can be collected but not matched. It is listed in
 * FieldAssistant.main.allNuts while out of the pool. When destroyed, it is offered to the level
 * goal. If the logic refuses, it plays the crush animation instead. Either way it goes back to the
 * pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class Nut : ChipBehaviour
    {
        public SpriteRenderer Sr;
        public Sprite[] sprites;
        public int LockPower;

        Chip _chip;

        void Awake()
        {
            if (!Sr)
            {
                Sr = GetComponentInChildren<SpriteRenderer>();
            }
            _chip = GetComponent<Chip>();
            _chip.chipType = "Nut";
        }

        void OnDestroy()
        {
            matching = false;
            FieldAssistant.main.allNuts.Remove(this);
        }

        public override void OnPoolEnter()
        {
            base.OnPoolEnter();
            matching = false;
            _chip.StopAnimation();
            FieldAssistant.main.allNuts.Remove(this);
        }

        public override void OnPoolExit()
        {
            base.OnPoolExit();
            _chip.artRoot.transform.localPosition = Vector3.zero;
            _chip.artRoot.transform.localScale = Vector3.one;
            _chip.PlayAnimation("FadeIn", false);

            // Set again on every exit from the pool: the nut breaks from nearby matches but is
            // never matched or replaced itself.
            _chip.friable = true;
            _chip.lockMatch = true;
            _chip.lockReplace = true;

            FieldAssistant.main.allNuts.Add(this);
        }

        public override Chip GetChip() => _chip;

        void ClearChipFunction()
        {
            // Clears the destroy lock first, so this path always destroys the nut.
            _chip.lockDestroy = false;
            StartCoroutine(DestroyChipFunction());
        }

        IEnumerator DestroyChipFunction()
        {
            if (_chip.lockDestroy)
            {
                _chip.destroing = false;
                yield break;
            }

            matching = true;

            var logic = SessionAssistant.logic;
            var logicItem = new CollectItemData
            {
                id = _chip.id,
                item = transform,
                bornPos = transform.position
            };
            if (logic.Collect(logicItem))
            {
                matching = false;
                _chip.ParentRemove();
                Despawn();
            }
            else
            {
                // A nut that was not collected is still removed, through the crush.
                yield return StartCoroutine(DestroyChipNowRoutine());
            }
        }

        IEnumerator DestroyChipNowRoutine()
        {
            Animation anim = GetComponent<Animation>();
            _chip.PlayAnimation("Destroy", false);
            AudioAssistant.Shot("ChipCrush", 0f);

            // Only id 6 gets a crush effect.
            if (_chip.id == 6)
            {
                MonoSingleton<PoolManager>.Instance.BerryCrushEffect_Pools[6].GetObject().Spawn(null, transform.position);
            }

            yield return new WaitForSeconds(0.1f);

            // Frees the slot after 0.1 s, then waits for the animation before going back to the
            // pool.
            matching = false;
            _chip.ParentRemove();
            WaitWhile wait_anim = new WaitWhile(() => anim.isPlaying);
            yield return wait_anim;
            Despawn();
        }
    }
}
