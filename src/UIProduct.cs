/*
 * Shows one bank product when its IAP product is bound. The icon is loaded from Resources by
 * product key, the coin reward is formatted, and the price is shown with its currency. If a bank
 * special offer exists for the key, the discount widget replaces the plain price. Clicking then
 * buys the offer's product instead of the bound one.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class UIProduct : UIObject<IAPProduct>
{
    public Image iconImage;
    public TMP_Text coinsTextElement;
    public TMP_Text priceTextElement;

    [SerializeField] 
    private UIProductDiscount _productDiscount;
    
    private StoreSpecialOffer _storeSpecialOffer;

    protected override void OnOriginSet()
    {
        iconImage.sprite = Resources.Load<AssetReferenceSO>("UI/BankSprites/" + Origin.Key).asset as Sprite;

        // A space as the group separator with "N0" turns e.g. 12500 coins into "12 500" with no
        // decimals.
        var numberFormatInfo = new NumberFormatInfo()
        {
            NumberGroupSeparator = " "
        };
        coinsTextElement.text =
            Origin.RewardsList.GetCoinsReward().GetAmount().ToString("N0", numberFormatInfo);
        priceTextElement.text = Origin.GetPrice() + " " + Origin.GetCurrency();

        // Cached here for OnButtonClick; UpdateDiscount looks the offer up again, so both reflect
        // the offer that exists at bind time.
        _storeSpecialOffer = MonoSingleton<GameController>.Instance.SpecialOffers.GetBankSpecialOffer(Origin.Key);

        UpdateDiscount();
    }

    public void OnButtonClick()
    {
        // A null offer falls back to buying the bound product itself.
        if (_storeSpecialOffer != null)
        {
            var iapProduct = MonoSingleton<IapController>.Instance.ProductsStorage.GetItemByProductKey(_storeSpecialOffer.GetProductKey());
            MonoSingleton<IapController>.Instance.BuyProductID(iapProduct);
        }
        else
        {
            MonoSingleton<IapController>.Instance.BuyProductID(Origin);
        }
    }
    
    private void UpdateDiscount()
    {
        var bankSpecialOffer = MonoSingleton<GameController>.Instance.SpecialOffers.GetBankSpecialOffer(Origin.Key);
        if (bankSpecialOffer != null)
        {
            _productDiscount.gameObject.SetActive(true);
            _productDiscount.SetDiscount(bankSpecialOffer);
            priceTextElement.gameObject.SetActive(false);
        }
        else
        {
            _productDiscount.gameObject.SetActive(false);
            priceTextElement.gameObject.SetActive(true);
        }
    }
}
