/*
 * A special offer paid in game coins. After the base initialisation it reads its prices from the
 * "previousPrice" and "price" JSON fields, and both prices are displayed as plain numbers. Use
 * spends the coins, grants every reward, saves and tracks the purchase. When the coins cannot be
 * spent it opens the bank popup instead, and the popup's callback shows this offer again.
 */
using System;
using Assets.Scripts.Core;
using SimpleJSON;

public class GameSpecialOffer : SpecialOffer
{
    public int PreviousPrice { get; set; }
    public int Price { get; set; }

    protected override void InitByJSON(JSONNode json)
    {
        base.InitByJSON(json);
        // A value that is not an integer string makes Convert.ToInt32 throw, so initialisation
        // fails.
        PreviousPrice = Convert.ToInt32(json["previousPrice"].Value);
        Price = Convert.ToInt32(json["price"].Value);
    }

    public override string GetLocalizedOldPriceText()
    {
        return PreviousPrice.ToString();
    }

    public override string GetLocalizedNewPriceText()
    {
        return Price.ToString();
    }

    public override void Use()
    {
        if (GameController.Instance.TrySpendCoins(Price))
        {
            RewardsList.ReceiveAllRewards();
            // Saving runs after the rewards are granted, so the save includes both the spent coins
            // and what was received.
            StorageController.Instance.SaveAll();
            if (AnalyticsController.HasInstance)
            {
                AnalyticsController.Instance.TrackSpecialOfferPurchase(this);
            }
        }
        else
        {
            UIBankPopup popup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
            popup.OpenPopup(OnBankPopupCallback);
        }
    }

	void OnBankPopupCallback(PopupCallbackParameters parameters)
	{
        GameController.Instance.SpecialOffers.ShowSpecialOffer(this, new SourceParameters(),true);
	}
}
