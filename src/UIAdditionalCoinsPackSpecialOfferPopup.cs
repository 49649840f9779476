/*
 * Shows a store offer's coin pack split into the base coins and the bonus coins the offer adds. It
 * reads the offer's coin reward and the coin reward of the offer's previous IAP product, shows the
 * base amount, and shows the difference only when it is not zero.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIAdditionalCoinsPackSpecialOfferPopup : UISpecialOfferPopup
{
    [SerializeField] private TMP_Text _coinsTextElement;
    [SerializeField] private GameObject _goAdditionalCoinsReward;
    [SerializeField] private TMP_Text _additionalCoinsElement;

    public override void UpdateElements()
    {
        base.UpdateElements();

        CoinsReward coinsReward = _specialOffer.RewardsList.GetCoinsReward();

        // The offer is expected to be a StoreSpecialOffer, because the previous product comes from
        // it.
        StoreSpecialOffer storeSpecialOffer = _specialOffer as StoreSpecialOffer;

        IAPProduct product = storeSpecialOffer.GetPreviousIAPProduct();
        CoinsReward coinsRewardNoBonus = product.RewardsList.GetCoinsReward();

        _coinsTextElement.text = coinsRewardNoBonus.GetAmount().ToString();

        // Example: the offer grants 1200 coins and the previous product grants 1000, so 1000 is
        // shown as the base and 200 as the bonus. Equal amounts hide the bonus object.
        int additionalAmount = coinsReward.GetAmount() - coinsRewardNoBonus.GetAmount();
        if (additionalAmount == 0)
        {
            _goAdditionalCoinsReward.SetActive(false);
        }
        else
        {
            _goAdditionalCoinsReward.SetActive(true);
            _additionalCoinsElement.text = (coinsReward.GetAmount() - coinsRewardNoBonus.GetAmount()).ToString();
        }
    }
}
