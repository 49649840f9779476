/*
 * Runs a collecting stove, active only in infinity mode. Initialize takes over the session's
 * collect-item callback, so matching chips fly into the stove and raise a count. A per-frame
 * routine turns every full batch of chips into one result, playing the open and close animation
 * for each. Each result is taken from StovePool and handed to StoveTargetManager, which flies it
 * to its counter and deactivates it, and that makes it reusable by the pool. While flights or
 * batches run, the shared SessionAssistant.main.processing count is raised so the session waits
 * for them.
 */
using System.Collections;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;


namespace Match3Engine
{
    
    public class StoveController : MonoBehaviour
    {
        public static StoveController Instance;
        
        public GameObject result;
        public Transform resultSpawner;
        public Transform chipsTarget;
        
        private int _targetID;
        private int _needForResult;
        private int _currentCount;
        
        public AnimationCurve scaleCurve;
        public SkeletonAnimation stoveSkeleton;
        [SpineAnimation] public string stoveOpenAnimation;
        [SpineAnimation] public string stoveCloseAnimation;

        private Spine.Slot _progressbarSlot;
        StovePool _pool = new StovePool();

        void Start()
        {
            // Outside infinity mode the object turns itself off and Instance stays unset.
            // StovePool needs Instance to create results.
            if (LevelLoadController.SequenceMode != LevelSequenceMod.InfinityMode) {
                gameObject.SetActive(false);
            }
            else {
                gameObject.SetActive(true);
                Instance = this;
            }
        }
        
        /// <summary>
        /// Expects a positive capacity, since the count is divided by it and compared against it.
        /// </summary>
        public void Initialize(int targetID, int capacity)
        {
            _progressbarSlot = stoveSkeleton.skeleton.slots.Find(x => x.Data.Name == "B_W_Jelly");
            var topSlot = stoveSkeleton.skeleton.slots.Find(x => x.Data.Name == "Pie_Up");
            topSlot.SetColor(Color.red);
            _progressbarSlot.SetColor(Color.red);
            // Zero scale on the progress bone hides the bar until the first UpdateSize.
            _progressbarSlot.Bone.ScaleX = 0f;
            _progressbarSlot.Bone.ScaleY = 0f;

            _targetID = targetID;
            _needForResult = capacity;
            _currentCount = 0;
            
            // Plain assignment, so it replaces whatever collect handler the logic had before.
            SessionAssistant.logic.OnCollectItem = ChipCollectHandler;
            StartCoroutine(CollectChipRoutine());
        }

        void SpawnResult()
        {
            // Gives back an inactive pooled result, reactivated, or a new instance.
            var res = _pool.Pool;
            res.transform.position = resultSpawner.position;
            var mgr = StoveTargetManager.Instance;
            var data = new CollectItemData();
            data.id = res.id;
            data.item = res.transform;
            data.bornPos = resultSpawner.position;
            data.simple = true;
            mgr.CollectResult(data);
        }
        
        /// <summary>
        /// Returning true claims the item for the stove. Other ids are refused so the caller can
        /// handle them itself.
        /// </summary>
        bool ChipCollectHandler(CollectItemData data)
        {
            if (_targetID == data.id)
            {
                StartCoroutine(FlyChips(data));
                return true;
            }

            return false;
            
        }
        
        System.Collections.IEnumerator FlyChips(CollectItemData data)
        {
            // Keeps the session busy until this chip has landed and been counted.
            SessionAssistant.main.processing++;
                
            GameObject flyChip = null;
            // A generator supplied with the item takes priority. Otherwise a pooled copy of the
            // chip's sprite is used.
            if(data.objGenerator != null)
                flyChip = data.objGenerator();
            else
                flyChip = this.CopyChip(data.item);
            
            flyChip.transform.position = data.bornPos;

            flyChip.transform.position = data.bornPos;
            
            float animDuration = flyChip.GetComponent<FlyAnimation>().FlyTo(chipsTarget.position, 1f, 1f);
            AudioAssistant.Shot("MatchFly", 0.4f);
            
            yield return new WaitForSeconds(animDuration);

            // Pooled chips go back to their pool; any other chip is destroyed.
            var p = flyChip.GetComponent<IUnityPoolable>();
            if (p != null)
            {
                p.Despawn();
            }
            else
            {
                Destroy(flyChip);
            }

            // The count rises only after the flight ends, so the bar fills as chips arrive.
            _currentCount++;
            
            SessionAssistant.main.processing--;
        }
        
        void UpdateSize()
        {
            // Progress is the count over capacity, capped at 1. For example, 3 of 5 gives width
            // 0.6, and the height comes from scaleCurve at 0.6.
            float value = _currentCount * 1f / _needForResult;
            if (value > 1)
                value = 1;
            _progressbarSlot.Bone.scaleX = value;
            _progressbarSlot.Bone.ScaleY = scaleCurve.Evaluate(value);
        }
        
        System.Collections.IEnumerator CollectChipRoutine()
        {
            while(true)
            {
                UpdateSize();
                
                // The raise is undone each pass, so the session stays busy only while a batch is
                // being baked across frames.
                SessionAssistant.main.processing++;
            
            
                // Loops again because more chips may land during the animation waits below.
                while (_currentCount >= _needForResult)
                {
                    _progressbarSlot.Bone.ScaleX = 0f;
                    _progressbarSlot.Bone.ScaleY = 0f;
                    
                    // Whole batches ready, e.g. capacity 5 and count 12 give 2 results, and the 2
                    // left over stay toward the next batch.
                    int pieCount = _currentCount / _needForResult;
                    
                    for(int i = 0; i < pieCount; i++)
                    {
                        float animDuration = stoveSkeleton.skeleton.Data.FindAnimation(stoveOpenAnimation).duration;
                        stoveSkeleton.AnimationState.SetAnimation(0, stoveOpenAnimation, false);
                        // Waits one second less than the open animation's length before closing
                        // and spawning the result.
                        yield return new WaitForSeconds(animDuration - 1);
                        
                        stoveSkeleton.AnimationState.SetAnimation(0, stoveCloseAnimation, false);
                        SpawnResult();
                    }

                    _currentCount -= pieCount * _needForResult;
                }
                
                
                SessionAssistant.main.processing--;
                // The routine ends only once the level logic is complete and nothing else holds
                // the processing count. Otherwise it runs again next frame.
                if(SessionAssistant.logic.IsComplete && SessionAssistant.main.processing == 0)
                    yield break;
                
                yield return 0;
            }
        }
        
        GameObject CopyChip(Transform chip)
        {
            // Copies sprite, colour and scale from the first SpriteRenderer under the chip onto an
            // object from the roller-chip pool.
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

    public class StovePool
    {
        /// <summary>
        /// Created lazily by whichever accessor runs first.
        /// </summary>
        List<StoveResult> _resultsPool;

        public StoveResult Pool
        {
            get
            {
                if (_resultsPool == null)
                {
                    _resultsPool = new List<StoveResult>();    
                }
                
                foreach (var res in _resultsPool)
                {
                    // An inactive result counts as free, which is why StoveTargetManager
                    // deactivates results when they land.
                    if (!res.gameObject.activeInHierarchy)
                    {
                        res.gameObject.SetActive(true);
                        return res;
                    }
                }

                var newRes = GameObject.Instantiate(StoveController.Instance.result).GetComponent<StoveResult>();
                _resultsPool.Add(newRes);
                return newRes;
            }
            set
            {
                if (value == null)
                {
                    return;
                }
                
                if (_resultsPool == null)
                {
                    _resultsPool = new List<StoveResult>();
                }
                
                // Returning a result always deactivates it, and the Contains check keeps each
                // result in the list only once.
                value.gameObject.SetActive(false);

                if (_resultsPool.Contains(value))
                {
                    return;
                }
                
                _resultsPool.Add(value);
            }
        }
    }
}
