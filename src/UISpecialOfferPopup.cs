/*
 * Shows a special offer with its button text, old and new prices, discount, optional countdown and
 * reward icons. OpenWindow lets the base class take the offer and rebuilds the reward icons only
 * when the offer object changed. UpdateElements refreshes the texts, the percent block and the
 * timer each time it runs. A UIUpdater drives the countdown through UpdateTimerText, which closes
 * the window once the offer expires. Rewards come from bundle prefabs named through the offer
 * asset's template, placed at fixed positions, in a layout group, or both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class UISpecialOfferPopup : UIBaseSpecialOfferPopup
{
    [SerializeField]
    private TMP_Text _buttonTextElement;
    
    [SerializeField]
    private GameObject _oldPriceElement;

    [SerializeField]
    private TMP_Text _oldPriceTextElement;

    [SerializeField]
    private TMP_Text _newPriceTextElement;

    [SerializeField]
    private GameObject _percentRoot;

    [SerializeField]
    private TMP_Text _percentTextElement1;
    
    [SerializeField]
    private TMP_Text _percentTextElement2;

    [SerializeField]
    private UIElementPlacement _rewardElementsPlacement;

    [SerializeField]
    private UIAdvancedLayoutGroup _rewardsLayourGroup;

    [SerializeField]
    private GameObject _timerElement;

    [SerializeField]
    private UIUpdater _timerUpdater;

    [SerializeField]
    private TMP_Text _timerTextElement;

    [SerializeField] 
    private bool _usePlusPrefab = true;
    
    private UISpecialOfferReward[] _rewards = new UISpecialOfferReward[0];

    private List<GameObject> _layoutElements = new List<GameObject>();

    public override void OpenWindow(SpecialOffer specialOffer, SpecialOfferSO specialOfferSO)
    {
        // Captured before the base call, so reopening with the same offer keeps the existing
        // reward objects.
        var prevSpecialOffer = _specialOffer;

        base.OpenWindow(specialOffer, specialOfferSO);

        if (prevSpecialOffer != _specialOffer)
        {
            UpdateRewardsElements();
        }
    }

    public override void UpdateElements()
    {
        base.UpdateElements();

        _buttonTextElement.text = _specialOfferSO.GetLocalizedButtonText();
        _oldPriceTextElement.text = _specialOffer.GetLocalizedOldPriceText();
        _newPriceTextElement.text = _specialOffer.GetLocalizedNewPriceText();

        if (_oldPriceElement != null)
        {
            _oldPriceElement.SetActive(_specialOffer.Percent > 0);
        }

        UpdatePercentElements();
        UpdateTimerElemets();
    }

    private void UpdatePercentElements()
    {
        if (_percentRoot != null)
        {
            _percentRoot.SetActive(_specialOffer.Percent > 0);
        }
        
        _percentTextElement1.text = _specialOffer.GetPercentText();
        _percentTextElement2.text = _specialOfferSO.GetLocalizedPercentText();
    }

    private void UpdateTimerElemets()
    {
        if (_timerElement != null)
        {
            // A non-timed offer stops any updater left running from an earlier timed offer and
            // hides the timer.
            if (_specialOffer.IsTimedOffer())
            {
                _timerUpdater.StartUpdater(UpdateTimerText);
                _timerElement.SetActive(true);
            }
            else
            {
                _timerUpdater.StopUpdater();
                _timerElement.SetActive(false);
            }
        }
    }
    
    private void UpdateTimerText()
    {
        if (_specialOffer.Expired)
        {
            CloseWindow();
            return;
        }
        
        var totalSeconds = _specialOffer.GetSecondsLeft();
        // A negative count leaves the previous text in place.
        if (totalSeconds < 0)
        {
            return;
        }
        
        var timeSpan = new TimeSpan(0, 0, totalSeconds);
        // Hours come from TotalHours, so whole days fold into the hour field: 90061 seconds gives
        // 25:01:01, where TimeSpan.Hours would give 1.
        var h = (int)Math.Floor(timeSpan.TotalHours);
        _timerTextElement.text = $"{h:00}:{timeSpan.Minutes:00}:{timeSpan.Seconds:00}";
    }

    private void UpdateRewardsElements()
    {
        if (_rewardElementsPlacement != null)
        {
            // DestroyImmediate removes the old icons at once rather than at the end of the frame.
            // _rewards starts empty, so the first build destroys nothing.
            for (var i = 0; i < _rewards.Length; i++)
            {
                DestroyImmediate(_rewards[i].gameObject);
            }
            
            _rewards = new UISpecialOfferReward[_specialOffer.RewardsList.Rewards.Count];
            for (var i = 0; i < _rewards.Length; i++)
            {
                var item = _specialOffer.RewardsList.Rewards[i];

                // The reward's prefab name fills the {0} placeholder of the offer asset's
                // template.
                var prefabName = string.Format(_specialOfferSO.rewardPrefabNameTemplate, item.GetUIPrefabNameSpecialOffers());
                var prefab = AssetBundlesLoader.Instance.GetBundleAssetByName<GameObject>("uibundle", prefabName);
                
                // Reward i is parented to positions[i], so the placement needs at least as many
                // positions as the offer has rewards.
                _rewards[i] = Instantiate(prefab, _rewardElementsPlacement.positions[i], false).GetComponent<UISpecialOfferReward>();;

                AssetReferenceUtils.LoadAssets(_rewards[i].gameObject);
                _rewards[i].SetAmount(item.GetAmount());
            }
        }

        if (_rewardsLayourGroup != null)
        {
            for (var i = 0; i < _layoutElements.Count; i++)
            {
                DestroyImmediate(_layoutElements[i].gameObject);
            }

            _layoutElements.Clear();
            
            // The layout group shows every reward except coins, while the placement branch above
            // includes them.
            var rewardList = _specialOffer.RewardsList.Rewards.Where(x => !(x is CoinsReward)).ToList();

            if (_rewardElementsPlacement == null)
            {
                _rewards = new UISpecialOfferReward[rewardList.Count];
            }
            var index = 0;            
            foreach (var item in rewardList)
            {
                // A plus element goes before every reward, the first included: rewards Coins, Gem
                // and Booster give plus, Gem, plus, Booster.
                if (_usePlusPrefab)
                {
                    var plusPrefabName = string.Format(_specialOfferSO.rewardPrefabNameTemplate, "plus");
                    var plusPrefabGo = AssetBundlesLoader.Instance.GetBundleAssetByName<GameObject>("uibundle", plusPrefabName);
                    var plusObject = Instantiate(plusPrefabGo, _rewardsLayourGroup.transform, false);
                    AssetReferenceUtils.LoadAssets(plusObject);
                    _layoutElements.Add(plusObject);
                }

                var prefabName = string.Format(_specialOfferSO.rewardPrefabNameTemplate, item.GetUIPrefabNameSpecialOffers());
                var prefab = AssetBundlesLoader.Instance.GetBundleAssetByName<GameObject>("uibundle", prefabName);

                var newElement = Instantiate(prefab, _rewardsLayourGroup.transform, false);
                var uiReward = newElement.GetComponent<UISpecialOfferReward>();
                AssetReferenceUtils.LoadAssets(uiReward.gameObject);
                uiReward.SetAmount(item.GetAmount());
                _layoutElements.Add(uiReward.gameObject);

                index++;
            }

            // The rebuild runs after all new children are added, and the old ones are already gone
            // because DestroyImmediate was used rather than a deferred Destroy.
            _rewardsLayourGroup.RebuildLayout();
        }
    }
}
