/*
 * Carries settings for one flying-reward animation: endpoints and rects, timing, item and reward
 * counts, callbacks and a blocker-bypass flag.
 */
using System;
using UnityEngine;

public class UIFlyingAnimParams
{
    public Vector3 startPoint;
    public Vector3 endPoint;
    public Rect startWorldRect;
    public Rect endWorldRect;
    public float maxMoveDuration = 1.2f;
    public float delayStep = 0.15f;
    public Action callback;
    public Action<int> endFlyingItem;
    public int maxFlyCoinsCount;
    /// <summary>
    /// A negative value makes each flying item report its own index, starting at 1.
    /// </summary>
    public int totalRewardCount = -1;
    public FlyingElementAnimType flyingAnimType;
    public bool ignoreBlocker;
    public RewardType rewardType;
}
