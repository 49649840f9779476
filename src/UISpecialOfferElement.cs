/*
 * Shows one mini pack of a special offer: old and new price, two percent labels, the coin amount,
 * and a row of the pack's non-coin rewards joined by plus signs. SetParentPopup and SetMiniPack
 * must run before the buy button is used, since a click reads both the pack and the parent popup.
 * A sold-out pack gets the sold-out caption, grayscale images and the inactive text style.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class UISpecialOfferElement : MonoBehaviour
{
    [SerializeField] private TMP_Text _buttonTextElement;
    [SerializeField] private TMP_Text _oldPriceTextElement;
    [SerializeField] private TMP_Text _newPriceTextElement;
    
    [SerializeField] private TMP_Text _percentTextElement1;
    [SerializeField] private TMP_Text _percentTextElement2;

    [SerializeField] private TMP_Text _coinsTextElement;

    [SerializeField] private UIAdvancedLayoutGroup _layourGroup;
    private List<UISpecialOfferReward> _rewardItems = new List<UISpecialOfferReward>();
    private List<GameObject> _plusItems = new List<GameObject>();
    
    private SpecialOffer _specialOffer;
    private SpecialOfferSO _specialOfferSO;
    private SpecialOfferMiniPack _miniPack;
    
    private UICombinedSpecialOfferPopup _parentPopup;

    public void SetParentPopup(UICombinedSpecialOfferPopup parentPopup)
    {
        _parentPopup = parentPopup;
    }

    public void SetMiniPack(SpecialOffer specialOffer, SpecialOfferMiniPack miniPack)
    {
        _specialOffer = specialOffer;
        // The config object supplies the localized captions and the reward prefab name template
        // used below.
        _specialOfferSO = MonoSingleton<GameController>.Instance.SpecialOffers.GetSpecialOfferSO(_specialOffer);
        _miniPack = miniPack;
        
        UpdateElements();
        // Elements are created before the sold-out state is applied.
        UpdateState();
    }

    public void OnBuyButtonClick()
    {
        // Clicks on a sold-out pack are ignored.
        if (_miniPack.IsSoldOut())
        {
            return;
        }

        // The parent popup handles the click first, and the pack is marked used after that call
        // returns. The visuals are refreshed by UpdateState, which runs from SetMiniPack and not
        // here.
        _parentPopup.OnBuyButtonClick();
        
        _miniPack.Use();
    }

    private void UpdateState()
    {
        // Applies the sold-out state to every grayscale and text-style component found under this
        // element when it runs.
        var isSoldOut = _miniPack.IsSoldOut();
        _buttonTextElement.text = isSoldOut ? _specialOfferSO.GetLocalizedSoldOutButtonText() : _specialOfferSO.GetLocalizedButtonText();

        foreach (var component in GetComponentsInChildren<UIImageGrayscale>())
        {
            component.EnableGrayscale(isSoldOut);
        }

        foreach (var component in GetComponentsInChildren<TextStyleComponent>())
        {
            if (isSoldOut)
            {
                component.ApplyNotActiveStyle();
            }
            else
            {
                component.ApplyStyle();
            }
        }
    }

    private void UpdateElements()
    {
        _oldPriceTextElement.text = _miniPack.GetLocalizedOldPriceText();
        _newPriceTextElement.text = _miniPack.GetLocalizedNewPriceText();
        
        _percentTextElement1.text = _miniPack.GetPercentText();
        _percentTextElement2.text = _specialOfferSO.GetLocalizedPercentText();

        // Coins get their own label and are left out of the reward row; GetCoinsReward must return
        // a reward for GetAmount to be called on it.
        var coinsReward = _miniPack.RewardsList.GetCoinsReward();
        _coinsTextElement.text = coinsReward.GetAmount().ToString();

        var rewards = _miniPack.RewardsList.Rewards.Where(x => !(x is CoinsReward)).ToList();
        CreateNotCoinsRewardElements(rewards);
    }

    /// <summary>
    /// Places a plus separator before every reward except the first, so 3 rewards give reward,
    /// plus, reward, plus, reward. Prefab names come from the offer's template, filled with "plus"
    /// or the reward's prefab name. Each call adds new instances to the layout group and the lists
    /// without removing old ones, and the layout is rebuilt once at the end.
    /// </summary>
    private void CreateNotCoinsRewardElements(List<BaseReward> rewards)
    {
        var index = 0;
        foreach (var reward in rewards)
        {
            if (index != 0)
            {
                var plusPrefabName = string.Format(_specialOfferSO.rewardPrefabNameTemplate, "plus");
                var plusPrefab = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>("uibundle", plusPrefabName);
                var plus = Instantiate(plusPrefab, _layourGroup.transform, false);
                AssetReferenceUtils.LoadAssets(plus);
                _plusItems.Add(plus);
            }

            
            var prefabName = string.Format(_specialOfferSO.rewardPrefabNameTemplate, reward.GetUIPrefabNameSpecialOffers());
            var itemPrefab = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>("uibundle", prefabName);
            // The prefab must carry a UISpecialOfferReward component, and LoadAssets runs on the
            // instance before its amount is set.
            var item = Instantiate(itemPrefab, _layourGroup.transform, false).GetComponent<UISpecialOfferReward>();
            AssetReferenceUtils.LoadAssets(item.gameObject);
            item.SetAmount(reward.GetAmount());
            _rewardItems.Add(item);
            index++;
        }
        
        _layourGroup.RebuildLayout();
    }
}
