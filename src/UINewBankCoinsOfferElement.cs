/*
 * Bank offer element that, after the base refresh, writes the offer's coin reward amount into its
 * own text.
 */
using UnityEngine;

public class UINewBankCoinsOfferElement : UINewBankOfferElement
{
    [SerializeField]
    private TMPro.TMP_Text _coinsTextElement;

	public override void UpdateElements()
	{
		base.UpdateElements();
		CoinsReward coinsReward = this.SpecialOffer.RewardsList.GetCoinsReward();
		this._coinsTextElement.text = coinsReward.GetAmount().ToString();
	}
}
