/*
 * Spawns a batch of flying reward items, starts them with staggered delays, and tracks them for
 * cancellation. PlayAnimation sets how many items fly and what running total each one reports. It
 * hands each item's path to a flying setting, then appends the end-of-item callbacks. A flag
 * blocks new animations until the last item finishes. KillAnimation can release that flag early
 * and report the full total at once.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class UIFlyingElementsAnimation : MonoBehaviour
{
    /// <summary>
    /// This is the default item count. A positive maxFlyCoinsCount overwrites it, and the new value
    /// persists for later calls.
    /// </summary>
    [SerializeField]
    private int _flyCount;
    [SerializeField]
    private RectTransform _elementsRoot;
    [SerializeField]
    private RectTransform _animationEndPoint;
    [SerializeField]
    private GameObject _flyingPrefab;

    /// <summary>
    /// Holds the live sequences. Each one removes itself from this list when it completes.
    /// </summary>
    [HideInInspector] public List<Sequence> sequences = new List<Sequence>();

    private bool _isAnimationPlaying;

    /// <summary>
    /// The total reward for the current animation, kept so KillAnimation can report it in one call.
    /// </summary>
    private int _leftRewardCount;
    private Action<int> _endFlyingItem;
    private BaseFlyingElementSetting _flyingSet;

    public void PlayAnimation(UIFlyingAnimParams animParams)
    {
        if (_isAnimationPlaying)
        {
            // Requests that arrive while a blocking animation runs are dropped, not queued.
            return;
        }

        _endFlyingItem = animParams.endFlyingItem;
        _leftRewardCount = animParams.totalRewardCount;

        if (animParams.maxFlyCoinsCount > 0)
        {
            _flyCount = animParams.maxFlyCoinsCount;
        }
        float increment = 0;
        int realFlyCount;
        // With a negative total, _flyCount items fly and item i reports i+1.
        if (_leftRewardCount < 0)
        {
            increment = 1;
            realFlyCount = _flyCount;
        }
        else if (_leftRewardCount > _flyCount)
        {
            // With a total of 100 and 10 items, the increment is 10, so the items report 10, 20
            // and so on up to 100.
            increment = _leftRewardCount / (float)_flyCount;
            realFlyCount = _flyCount;
        }
        else
        {
            // A total of 7 with 10 slots flies 7 items reporting 1 to 7. A total of 0 flies
            // nothing, so no callback runs.
            increment = _leftRewardCount <= 0 ? 0 : 1;
            realFlyCount = _leftRewardCount;
        }

        if (!animParams.ignoreBlocker && realFlyCount > 0)
        {
            // The blocker is raised only when something will fly and the caller did not ask to
            // bypass it.
            _isAnimationPlaying = true;
        }

        sequences.Clear();
        float startDelay = 0;

        if (_animationEndPoint != null)
        {
            // A configured end point overrides the caller's target. Its world rect is scaled by
            // the localScale of the first Canvas found.
            animParams.endPoint = _animationEndPoint.position;
            Vector3 scale = FindObjectOfType<Canvas>().GetComponent<RectTransform>().localScale;
            animParams.endWorldRect = _animationEndPoint.GetWorldRect(scale);
        }

        for (int i = 0; i < realFlyCount; i++)
        {
            GameObject go = Instantiate(_flyingPrefab, null, false);
            RectTransform rectTr = go.GetComponent<RectTransform>();
            // Each item is created with no parent and kept inactive. It is then reparented with
            // worldPositionStays false before it is placed at the start point.
            go.SetActive(false);
            rectTr.SetParent(_elementsRoot, false);
            rectTr.position = animParams.startPoint;

            rectTr.localScale = new Vector3(animParams.startWorldRect.size.x, animParams.startWorldRect.size.y, 1);

            if (i > 0)
            {
                // Delays accumulate, so item i starts i*delayStep after the first. With 0.15, the
                // third item waits 0.3s.
                startDelay += animParams.delayStep;
            }
            // The report is rounded to a whole number. With an increment of 2.5, the items report
            // 3, 5, 8 and 10.
            int endValue = Mathf.RoundToInt(increment * (i + 1));
            Sequence seq = DOTween.Sequence();
            GetMovement(animParams, rectTr, ref seq);

            // Only the last item carries the caller's completion callback. That callback clears
            // the blocker before the item's own end callback runs.
            if (i == realFlyCount - 1)
            {
                void callback()
                {
                    EventHelper.SafeCall(animParams.callback);
                    _isAnimationPlaying = false;
                }

                seq.AppendCallback(callback);
            }

            // Each item reports its running total, leaves the tracking list and destroys its own
            // object.
            seq.AppendCallback(() =>
            {
                EventHelper.SafeCall(_endFlyingItem, endValue);
                sequences.Remove(seq);
                Destroy(rectTr.gameObject);
            });
            if (i > 0)
            {
                seq.SetDelay(startDelay);
            }

            // The target lets KillAnimation find the object to destroy.
            seq.SetTarget(rectTr);
            sequences.Add(seq);
        }
    }

    public void SetPrefabToSpam(GameObject go)
    {
        _flyingPrefab = go;
    }

    public RectTransform GetElementsRoot()
    {
        return _elementsRoot;
    }

    public void KillAnimation()
    {
        foreach (var sq in sequences)
        {
            // Only sequences that have not started (fullPosition 0) are killed and destroyed.
            // Items already moving finish on their own.
            if (sq.fullPosition == 0)
            {
                sq.Kill();
                Destroy((sq.target as RectTransform).gameObject);
            }
        }

        if (_endFlyingItem != null)
        {
            // The whole total is reported once, and the callback is cleared so it cannot be called
            // twice from here.
            _endFlyingItem.Invoke(_leftRewardCount);
            _endFlyingItem = null;
        }

        _isAnimationPlaying = false;
        sequences.Clear();
    }

    public void AllowAnimation(bool status)
    {
        // The flag is inverted: true allows new animations, and false blocks them.
        _isAnimationPlaying = !status;
    }

    public Sequence GetMovement(UIFlyingAnimParams animParams, RectTransform rectTr, ref Sequence seq)
    {
        if (_flyingSet == null)
        {
            // A DefaultFlyingSetting is created lazily on first use. The setting builds the item's
            // motion into the given sequence.
            _flyingSet = new DefaultFlyingSetting();
        }
        return _flyingSet.GetMovement(animParams, rectTr, ref seq);
    }

    public Rect GetWorldRect(RectTransform rt, Vector2 scale)
    {
        var corners = new Vector3[4];
        rt.GetWorldCorners(corners);
        Vector3 bottomLeft = corners[0];
        // The rect starts at the bottom-left world corner and its size is the rect size times
        // scale. A 100x50 rect at scale 0.5 gives 50x25.
        var size = new Vector2(scale.x * rt.rect.size.x, scale.y * rt.rect.size.y);
        return new Rect(bottomLeft, size);
    }
}
