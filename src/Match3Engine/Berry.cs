/*
 * Runs a berry chip through its pooled lifecycle and its clearing. When the berry leaves the pool
 * it resets its art, fades in and joins FieldAssistant.main.allBerries. When it enters the pool it
 * stops its tweens and animation and leaves that list. To clear, a coroutine offers the berry to
 * SessionAssistant.logic.Collect. If the berry is taken, it despawns at once; if not, it fades out
 * or plays a destroy animation with a burst effect.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace Match3Engine
{
    public sealed class Berry : ChipBehaviour
    {
        public SpriteRenderer Sr;

        public Sprite[] sprites;

        private Chip _chip;

        private void Awake()
        {
            if (!Sr)
                Sr = GetComponentInChildren<SpriteRenderer>();
            // Awake caches the Chip on the same object, and every other method uses _chip without
            // checking it.
            _chip = GetComponent<Chip>();
            _chip.chipType = "Berry";
        }

        public override void OnPoolEnter()
        {
            base.OnPoolEnter();

            matching = false;

            // Kills tweens on the sprite so a berry back in the pool does not keep animating.
            Sr.DOKill();

            _chip.StopAnimation();

            FieldAssistant.main.allBerries.Remove(this);
        }

        public override void OnPoolExit()
        {
            try
            {
                base.OnPoolExit();


                // Resets the art transform so each reuse starts at zero offset and unit scale
                // before the fade-in.
                _chip.artRoot.transform.localPosition = Vector3.zero;

                _chip.artRoot.transform.localScale = Vector3.one;

                _chip.PlayAnimation("FadeIn", false);

                FieldAssistant.main.allBerries.Add(this);

            }
            catch (System.Exception e)
            {
                // Logs which reference was null instead of rethrowing. If the exception comes
                // before the Add, the berry stays off allBerries.
                if (_chip == null)
                    AppUtils.LogToUnityServerWithLevel(string.Format("[Berry.OnPoolExit] _chip == null"));
                else
                    AppUtils.LogToUnityServerWithLevel(string.Format(
                        "[Berry.OnPoolExit] Nulls: _chip.artRoot:{0} _chip.animation:{1} FieldAssistant.main:{2}"
                        , _chip.artRoot == null
                        , _chip.HasAnimatoion == false
                        , FieldAssistant.main == null));

                if (ResourceManager.GetGeneralSettings().DebugMode)
                    Debug.Log(e);
            }
        }

        public override Chip GetChip() { return _chip; }

        #region Clear

        private void ClearChipFunction()
        {
            // Clears the lock before the coroutine starts, so DestroyChipFunction gets past its
            // lockDestroy check.
            _chip.lockDestroy = false;

            StartCoroutine(DestroyChipFunction());
        }

        private IEnumerator DestroyChipFunction()
        {
            if (_chip.lockDestroy)
            {
                _chip.destroing = false;

                yield break;
            }

            // The matching flag stays true until each path sets it back to false.
            matching = true;

            var _collect = SessionAssistant.logic;

            var _collectItem = new CollectItemData()
            {
                id = _chip.id,
                item = transform,
                bornPos = transform.position,
            };

            // True means the logic took the berry, and that path skips every animation.
            var collected = _collect.Collect(_collectItem);

            if (collected)
            {
                AudioAssistant.Shot("ChipCrush", 0f);
                // Resets collapseToPowerup so the next use of this pooled berry does not fade by
                // mistake.
                _chip.collapseToPowerup = false;
                matching = false;
                _chip.ParentRemove();
                Despawn();
                yield break;
            }
            else if (_chip.collapseToPowerup)
            {
                yield return StartCoroutine(FadeChipRoutine());
            }
            else
            {
                yield return StartCoroutine(DestroyChipNowRoutine());
            }
        }

        private IEnumerator FadeChipRoutine()
        {
            _chip.PlayAnimation("FadeOut", false);

            // After 0.1 seconds the berry is detached from its parent, but it despawns only when
            // the animation stops.
            yield return new WaitForSeconds(0.1f);

            matching = false;

            _chip.ParentRemove();

            yield return new WaitWhile(() => _chip.AnimationIsPlaying);

            Despawn();
        }

        private IEnumerator DestroyChipNowRoutine()
        {
            _chip.PlayAnimation("Destroy", false);

            AudioAssistant.Shot("ChipCrush", 0f);

            
            // Ids 0 to 6 spawn the burst from the pool at the same index. Other ids get the sound
            // and animation with no effect.
            if (_chip.id <= 5)
                MonoSingleton<PoolManager>.Instance.BerryCrushEffect_Pools[_chip.id].GetObject()
                    .Spawn(null, transform.position);
            else if (_chip.id == 6)
                MonoSingleton<PoolManager>.Instance.BerryCrushEffect_Pools[6].GetObject()
                    .Spawn(null, transform.position);


            yield return new WaitForSeconds(0.1f);

            matching = false;

            _chip.ParentRemove();

            var wait_anim = new WaitWhile(() => _chip.AnimationIsPlaying); yield return wait_anim;

            Despawn();
        }

        #endregion
    }
}
