/*
 * Bank offer element that shows the previous IAP product's coin amount and, separately, how many
 * more coins the current offer gives.
 */
using UnityEngine;

public class UINewBankAdditionalCoinsOfferElement : UINewBankOfferElement
{
    [SerializeField]
    private TMPro.TMP_Text _coinsTextElement;

	[SerializeField]
	private GameObject _goAdditionalCoinsReward;

	[SerializeField]
	private TMPro.TMP_Text _additionalCoinsElement;

	public override void UpdateElements()
	{
		base.UpdateElements();
		CoinsReward coinsReward = this.SpecialOffer.RewardsList.GetCoinsReward();
		StoreSpecialOffer storeSpecialOffer = this.SpecialOffer as StoreSpecialOffer;
		IAPProduct iAPProduct = storeSpecialOffer.GetPreviousIAPProduct();
		CoinsReward coinsReward2 = iAPProduct.RewardsList.GetCoinsReward();
		this._coinsTextElement.text = coinsReward2.GetAmount().ToString();
		// Offer 1200 against previous 1000 shows 1000 plus a bonus of 200; any nonzero difference,
		// negative included, activates the bonus object.
		int num = coinsReward.GetAmount() - coinsReward2.GetAmount();
		if (num != 0)
		{
			this._goAdditionalCoinsReward.SetActive(true);
			this._additionalCoinsElement.text = (coinsReward.GetAmount() - coinsReward2.GetAmount()).ToString();
		}
		else
		{
			this._goAdditionalCoinsReward.SetActive(false);
		}
	}
}
