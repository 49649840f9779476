/*
 * A level mini logic that sends collected items to rollers of the matching colour. Initialize
 * takes over the session's OnCollectItem callback and caches every Roller on the field.
 * ChipCollectHandler gives each item to the first uncharged roller of its colour. It then starts a
 * coroutine that flies a copy of the item to that roller's liquid root and adds power on arrival.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
	public class RollersMiniLogic : LevelMiniLogic
	{
        List<MonoBehaviour> _cachedRollers = new List<MonoBehaviour>();

        public override void Initialize(Match3Level.FieldData fd)
        {
			base.Initialize(fd);
			_complete = true;

            // This is an assignment, so it replaces any handler set earlier.
            SessionAssistant.logic.OnCollectItem = ChipCollectHandler;
            _cachedRollers = FieldAssistant.main.ForceCachedItemsList(typeof(Roller));            
        }
        bool ChipCollectHandler(CollectItemData data)
        {
            // Rollers are tried in cache order. powerNow rises at once, before the flight ends,
            // and true tells the caller the item was taken. False means no roller took it.
            for (int i = 0; i < _cachedRollers.Count; i++)
            {
                Roller r = _cachedRollers[i] as Roller;
                if (data.id == r.color && !r.charged)
                {
                    r.powerNow++;
                    StartCoroutine(CollectChipRoutine(r, data));
                    return true;
                }
            }
            return false;
        }
        IEnumerator CollectChipRoutine(Roller roller, CollectItemData data)
        {
            // processing stays raised for the whole flight plus 0.2 seconds and is lowered at the
            // end.
            SessionAssistant.main.processing++;

            GameObject flyChip = null;
            // An item's own objGenerator takes precedence. Without one, a sprite copy of the item
            // is made.
            if (data.objGenerator != null)
            {
                flyChip = data.objGenerator();
            }
            else
            {
                flyChip = CopyChip(data.item);
            }
            flyChip.transform.position = data.bornPos;

            flyChip.transform.position = data.bornPos;
            // FlyTo returns the flight duration, and the routine waits that long before removing
            // the flyer.
            float animDuration = flyChip.GetComponent<FlyAnimation>().FlyTo(roller.luquidRoot.position);
            AudioAssistant.Shot("MatchFly", 0.4f);

            var wait = new WaitForSeconds(animDuration);
            yield return wait;
            // A pooled flyer goes back to its pool, and any other flyer is destroyed.
            var vd = flyChip.GetComponent<IUnityPoolable>();
            if (vd != null)
                vd.Despawn();
            else
                UnityEngine.Object.Destroy(flyChip);
            roller.AddPower(1);

            yield return new WaitForSeconds(0.2f);
            SessionAssistant.main.processing--;
        }

        GameObject CopyChip(Transform chip)
        {
            // These debug checks only log errors; execution continues either way.
            if (ResourceManager.GetGeneralSettings().DebugMode == true)
            {
                if (chip == null)
                {
                    Debug.LogError("Method parameter (Transform chip) is null!");
                }
                if (chip.GetComponentInChildren<SpriteRenderer>() == null)
                {
                    Debug.LogError("Sprite renderer in children not found!");
                }
                if (MonoSingleton<PoolManager>.Instance.CollectRollerChip_Pool == null)
                {
                    Debug.LogError("CollectRollerChip_Pool is null!");
                }
            }

            var chipSprite = chip.GetComponentInChildren<SpriteRenderer>();
            var effect = MonoSingleton<PoolManager>.Instance.CollectRollerChip_Pool.GetObject();
            if (ResourceManager.GetGeneralSettings().DebugMode == true && effect == null)
            {
                Debug.LogError("CollectRollerChip_Pool.GetObject() returns null!");
            }
            var spriteRen = effect.GetComponent<SpriteRenderer>();
            // The effect takes the chip's sprite, colour and scale and is placed at the chip's
            // position.
            spriteRen.color = chipSprite.color;
            spriteRen.sprite = chipSprite.sprite;
            effect.Spawn(null, chip.transform.position);
            effect.transform.localScale = chip.transform.localScale;
            return effect.gameObject;
        }
    }
}
