/*
 * Plays the flying-element UI animation for a granted reward, choosing one of several
 * UIFlyingElementsAnimation components by reward type. For coins, keys and frendies, it first
 * pushes the pre-reward total to the active windows. Each landing element then pushes that base
 * plus the callback's value, so the shown counter climbs from the old total. Roulette, booster and
 * infinite-lives rewards load a UI prefab from "RewardPrefabs", blank its text and set it as the
 * element to spawn before playing. GetFlyAnimByType exposes the same type-to-animator grouping
 * that PlayRewardAnimation dispatches on.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Unity adds or keeps a UIFlyingElementsAnimation on this GameObject; the serialized fields below
/// may still point at this one or at others.
/// </summary>
[RequireComponent(typeof(UIFlyingElementsAnimation))]
public class RewardAnimController : MonoBehaviour
{
    /// <summary>
    /// Never chosen by PlayRewardAnimation; only PlayAnimation uses it, with a prefab supplied by
    /// the caller.
    /// </summary>
    [SerializeField] private UIFlyingElementsAnimation _flyingDefault;
    [SerializeField] private UIFlyingElementsAnimation _flyingCoins;
    [SerializeField] private UIFlyingElementsAnimation _flyingKeys;
    [SerializeField] private UIFlyingElementsAnimation _flyingFrendies;
    [SerializeField] private UIFlyingElementsAnimation _flyingBooster;
    [SerializeField] private UIFlyingElementsAnimation _flyingHearts;
    [SerializeField] private UIFlyingElementsAnimation _flyingRoullete;

    /// <summary>
    /// Reward types without a case here play nothing, and the callback is not invoked for them.
    /// ignoreBlocker is forwarded only for roulette and booster rewards.
    /// </summary>
    public void PlayRewardAnimation(BaseReward reward, RectTransform rewardItem, Action callback = null, bool ignoreBlocker = false)
    {
        // The canvas scale is passed to GetWorldRect so that each start rect is measured in the
        // same scaled space as the canvas.
        var canvasScale = UIMainController.Instance.GetUICanvas().GetComponent<RectTransform>().transform.localScale;
        var rewardType = reward.GetRewardType();
        switch (rewardType)
        {
            case RewardType.Coins:
                // The game total is expected to already include the reward, so subtracting gives
                // the pre-reward value to show first. For example, with 150 coins after a 50-coin
                // reward, the UI shows 100. Each landing element shows 100 plus the callback's
                // value, and the display ends at 150 if that value reaches 50.
                var prevValue = MonoSingleton<GameController>.Instance.GetCoins() - reward.GetAmount();
                UpdateUICoins(prevValue);
                var coinsAnimParams = new UIFlyingAnimParams
                {
                    startPoint = rewardItem.transform.position,
                    startWorldRect = rewardItem.GetWorldRect(canvasScale),
                    callback = callback,
                    endFlyingItem = x => { UpdateUICoins(prevValue + x); },
                    totalRewardCount = reward.GetAmount(),
                    rewardType = reward.GetRewardType(),
                };
                PlayCoinsAnimation(coinsAnimParams);
                break;
            case RewardType.RouletteSpin:
                string prefabName = reward.GetUIPrefabName();
                // A missing prefab skips the whole animation, and then the callback is never
                // called. The roulette window below still opens.
                var rouletteItem = ResourceManager.GetResource<UIRewardItem>("RewardPrefabs", prefabName);
                if (rouletteItem != null) {
                    // The amount label is cleared so spawned copies show only the icon.
                    rouletteItem.textElement.text = string.Empty;
                    _flyingRoullete.SetPrefabToSpam(rouletteItem.gameObject);
                    var rouletteAnimParams = new UIFlyingAnimParams
                    {
                        startPoint = rewardItem.transform.position,
                        startWorldRect = rewardItem.GetWorldRect(canvasScale),
                        callback = callback,
                        totalRewardCount = 1,
                        ignoreBlocker = ignoreBlocker,
                        rewardType = reward.GetRewardType(),
                    };
                    PlayRoulleteAnimation(rouletteAnimParams);
                }

                // The window opens straight away, not after the flight finishes. The cast assumes
                // this reward type always arrives as a RouletteSpinReward.
                MonoSingleton<GameController>.Instance.Roulette.ShowRouletteWindow((reward as RouletteSpinReward).RouletteId);
                break;
            case RewardType.BoosterHammer:
            case RewardType.BoosterTwoBombs:
            case RewardType.BoosterLightning:
            case RewardType.BoosterDynamiteAndLightning:
            case RewardType.BoosterSwap:
            case RewardType.BoosterDepthBomb:
            case RewardType.BoosterMegaBomb:
                // prefabName is the variable declared in the roulette case, since every case of a
                // C# switch shares one scope.
                prefabName = reward.GetUIPrefabName();
                var boosterItem = ResourceManager.GetResource<UIRewardItem>("RewardPrefabs", prefabName);
                if (boosterItem != null) {
                    boosterItem.textElement.text = string.Empty;
                    _flyingBooster.SetPrefabToSpam(boosterItem.gameObject);
                    var boosterAnimParams = new UIFlyingAnimParams
                    {
                        startPoint = rewardItem.transform.position,
                        startWorldRect = rewardItem.GetWorldRect(canvasScale),
                        callback = callback,
                        totalRewardCount = reward.GetAmount(),
                        ignoreBlocker = ignoreBlocker,
                        rewardType = reward.GetRewardType(),
                    };
                    PlayBoosterAnimation(boosterAnimParams);
                }
                break;
            case RewardType.InfiniteLives:
                prefabName = reward.GetUIPrefabName();
                // Loaded as a GameObject rather than a UIRewardItem, so the component is fetched
                // separately to blank its text.
                var heartItem = ResourceManager.GetResource<GameObject>("RewardPrefabs", prefabName);
                heartItem.GetComponent<UIRewardItem>().textElement.text = string.Empty;
                _flyingHearts.SetPrefabToSpam(heartItem);
                var heartAnimParams = new UIFlyingAnimParams
                {
                    startPoint = rewardItem.transform.position,
                    startWorldRect = rewardItem.GetWorldRect(canvasScale),
                    callback = callback,
                    flyingAnimType = FlyingElementAnimType.Spiral,
                    maxFlyCoinsCount = 1,
                    maxMoveDuration = 2.0f,
                    rewardType = reward.GetRewardType(),
                };
                PlayInfiniteLivesAnimation(heartAnimParams);
                break;
            case RewardType.Frendies:
                // Same pre-reward scheme as coins, applied to the frendies counter.
                var prevFrendiesValue = MonoSingleton<GameController>.Instance.GetFrendies() - reward.GetAmount();
                UpdateUIFrendies(prevFrendiesValue);
                var frendyAnimParams = new UIFlyingAnimParams
                {
                    startPoint = rewardItem.transform.position,
                    startWorldRect = rewardItem.GetWorldRect(canvasScale),
                    callback = callback,
                    endFlyingItem = x => { UpdateUIFrendies(prevFrendiesValue + x); },
                    totalRewardCount = reward.GetAmount(),
                    rewardType = reward.GetRewardType(),
                };
                PlayFrendiesAnimation(frendyAnimParams);
                break;
            case RewardType.Keys:
                // Keys are read through GetStars and shown through the StarsUpdated event, so keys
                // share the star counter in the UI.
                var prevKeysValue = MonoSingleton<GameController>.Instance.GetStars() - reward.GetAmount();
                UpdateUIKeys(prevKeysValue);
                var keysAnimParams = new UIFlyingAnimParams
                {
                    startPoint = rewardItem.transform.position,
                    startWorldRect = rewardItem.GetWorldRect(canvasScale),
                    callback = callback,
                    endFlyingItem = x => { UpdateUIKeys(prevKeysValue + x); },
                    totalRewardCount = reward.GetAmount(),
                    rewardType = reward.GetRewardType(),
                };
                PlayKeysAnimation(keysAnimParams);
                break;
        }
    }

    /// <summary>
    /// Replaces the default animator's prefab on every call; the last prefab set stays on it for
    /// later plays.
    /// </summary>
    public void PlayAnimation(UIFlyingAnimParams animParams, GameObject customPrefab)
    {
        _flyingDefault.SetPrefabToSpam(customPrefab);
        _flyingDefault.PlayAnimation(animParams);
    }

    /// <summary>
    /// These wrappers play on a fixed animator without touching its prefab. The booster, heart and
    /// roulette animators use whatever prefab PlayRewardAnimation last set on them.
    /// </summary>
    public void PlayCoinsAnimation(UIFlyingAnimParams animParams)
    {
        _flyingCoins.PlayAnimation(animParams);
    }

    public void PlayKeysAnimation(UIFlyingAnimParams animParams)
    {
        _flyingKeys.PlayAnimation(animParams);
    }

    public void PlayBoosterAnimation(UIFlyingAnimParams animParams)
    {
        _flyingBooster.PlayAnimation(animParams);
    }

    public void PlayInfiniteLivesAnimation(UIFlyingAnimParams animParams)
    {
        _flyingHearts.PlayAnimation(animParams);
    }

    public void PlayRoulleteAnimation(UIFlyingAnimParams animParams)
    {
        _flyingRoullete.PlayAnimation(animParams);
    }

    public void PlayFrendiesAnimation(UIFlyingAnimParams animParams)
    {
        _flyingFrendies.PlayAnimation(animParams);
    }

    /// <summary>
    /// Stops the coin, booster, heart, frendies, key and roulette animators; _flyingDefault is not
    /// stopped here.
    /// </summary>
    public void KillRewardAnimation()
    {
        _flyingCoins.KillAnimation();
        _flyingBooster.KillAnimation();
        _flyingHearts.KillAnimation();
        _flyingFrendies.KillAnimation();
        _flyingKeys.KillAnimation();
        _flyingRoullete.KillAnimation();
    }

    /// <summary>
    /// Sends the absolute value to the active windows as CoinsUpdated. It changes only what is
    /// displayed, never the stored coin total.
    /// </summary>
    private void UpdateUICoins(int amount)
    {
        var uiController = UIMainController.Instance;
        var coinsUpdateEcent = new UIEventsValueChangedArgs
        {
            eventType = UIEventType.CoinsUpdated,
            NewValue = amount
        };
        uiController.NotifyActiveWindows(coinsUpdateEcent);
    }

    /// <summary>
    /// Keys are reported with the StarsUpdated event type, matching the GetStars read in
    /// PlayRewardAnimation.
    /// </summary>
    private void UpdateUIKeys(int amount)
    {
        var uiController = UIMainController.Instance;
        var coinsUpdateEcent = new UIEventsValueChangedArgs
        {
            eventType = UIEventType.StarsUpdated,
            NewValue = amount
        };
        uiController.NotifyActiveWindows(coinsUpdateEcent);
    }

    /// <summary>
    /// Display-only update for the frendies counter, using FrendiesUpdated.
    /// </summary>
    private void UpdateUIFrendies(int amount)
    {
        var uiController = UIMainController.Instance;
        var coinsUpdateEcent = new UIEventsValueChangedArgs
        {
            eventType = UIEventType.FrendiesUpdated,
            NewValue = amount
        };
        uiController.NotifyActiveWindows(coinsUpdateEcent);
    }

    /// <summary>
    /// Uses the same grouping as PlayRewardAnimation, so all seven booster types share one
    /// animator. Any other type returns null, which callers must handle.
    /// </summary>
    public UIFlyingElementsAnimation GetFlyAnimByType(RewardType rewardType)
    {
        switch (rewardType)
        {
            case RewardType.Coins:
                return _flyingCoins;
            case RewardType.BoosterHammer:
            case RewardType.BoosterTwoBombs:
            case RewardType.BoosterLightning:
            case RewardType.BoosterDynamiteAndLightning:
            case RewardType.BoosterSwap:
            case RewardType.BoosterDepthBomb:
            case RewardType.BoosterMegaBomb:
                return _flyingBooster;
            case RewardType.InfiniteLives:
                return _flyingHearts;
            case RewardType.Keys:
                return _flyingKeys;
                case RewardType.Frendies:
                return _flyingFrendies;
            case RewardType.RouletteSpin:
                return _flyingRoullete;
            default:
                return null;
        }
    }

    public UIFlyingElementsAnimation GetDefaultFlyAnim()
    {
        return _flyingDefault;
    }
}
