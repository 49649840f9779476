/*
 * Counts the results the stove produces, active only in infinity mode. CollectResult flies a
 * result item to this object's position, then deactivates it, adds one to resultCount and
 * refreshes the counter text. Deactivating the item is what frees it for reuse in StovePool. While
 * the flight runs, it keeps the shared processing count raised.
 */
using System.Collections;
using Match3Engine;
using TMPro;
using UnityEngine;

namespace Match3Engine
{
    public class StoveTargetManager : MonoBehaviour
    {
        public static StoveTargetManager Instance;
        public int resultCount;
        public TMP_Text resultCounter;
        
        void Awake()
        {
            // Outside infinity mode the manager disables itself and Instance stays unset, so the
            // stove has nowhere to send results.
            if (LevelLoadController.SequenceMode != LevelSequenceMod.InfinityMode) {
                gameObject.SetActive(false);
            }
            else {
                Instance = this;
            }
        }

        /// <summary>
        /// Raises the count without touching the text; UpdateText must follow for the change to
        /// show.
        /// </summary>
        public void AddResult()
        {
            resultCount++;
        }

        public void UpdateText()
        {
            resultCounter.text = resultCount.ToString();
        }

        public void RefreshResult()
        {
            resultCount = 0;
            UpdateText();
        }

        public void CollectResult(CollectItemData data)
        {
            StartCoroutine(CollectChipRoutine(data));
        }
        
        System.Collections.IEnumerator CollectChipRoutine(CollectItemData data)
        {
            SessionAssistant.main.processing++;
            
            // Moves the item itself rather than a copy, so data.item must be the pooled result.
            var flyChip = data.item.gameObject;
            flyChip.transform.position = data.bornPos;
            flyChip.transform.position = data.bornPos;
            float animDuration = flyChip.GetComponent<FlyAnimation>().FlyTo(transform.position, 1f, 1f);
            AudioAssistant.Shot("MatchFly", 0.4f);
            
            yield return new WaitForSeconds(animDuration);
            
            // Deactivated before counting, so the pool can hand this result out again.
            flyChip.SetActive(false);
            resultCount += 1;
            UpdateText();
            
            SessionAssistant.main.processing--;
        }
        
        GameObject CopyChip(Transform chip)
        {
            var targetRenderer = chip.GetComponentInChildren<SpriteRenderer>();
            var mPool = MonoSingleton<PoolManager>.Instance;
            var copy = mPool.CollectRollerChip_Pool.GetObject();
            var renderer = copy.GetComponent<SpriteRenderer>();
            renderer.color = targetRenderer.color;
            renderer.sprite = targetRenderer.sprite;
            copy.Spawn(null, chip.transform.position);
            copy.transform.localScale = chip.transform.localScale;
            return copy.gameObject;
        }
    }
}
