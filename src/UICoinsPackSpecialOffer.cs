/*
 * Extends the special-offer popup by writing the offer's coin reward amount into a text field
 * after the base elements update.
 */
using Match3Engine;
using TMPro;
using UnityEngine;

public class UICoinsPackSpecialOffer : UISpecialOfferPopup
{
    [SerializeField]
    private TMP_Text _coinsTextElement;

    public override void UpdateElements()
    {
        base.UpdateElements();

        // The offer's reward list is assumed to contain a coins reward.
        CoinsReward coinsReward = _specialOffer.RewardsList.GetCoinsReward();
        _coinsTextElement.text = coinsReward.GetAmount().ToString();
    }
}
