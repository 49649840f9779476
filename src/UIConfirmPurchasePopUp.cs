/*
 * Confirms a shop purchase: SetData stores the element and the currency, and PurchaseElement pays
 * with coins or stars, unlocks the element and closes the window. SetData must be called before
 * PurchaseElement.
 */
using Match3Engine;

public class UIConfirmPurchasePopUp : UIPopupWindow {
    private ShopElement _shopElement;
    private bool _buyByCoins;

    public void SetData(ShopElement shopElement, bool bycoins) {
        _shopElement = shopElement;
        _buyByCoins = bycoins;
    }

    public void PurchaseElement() {
        if (_buyByCoins) {
            MonoSingleton<GameController>.Instance.MyShop.BuyByCoins(_shopElement);

        }
        else {
            MonoSingleton<GameController>.Instance.MyShop.BuyByStars(_shopElement);
        }

        // The unlock runs after either payment branch.
        MonoSingleton<GameController>.Instance.MyShop.UnlockElement(_shopElement);

        CloseWindow();
    }

    public override void CloseWindow() {
        // The stored element is dropped on close, so a later purchase needs a fresh SetData.
        _shopElement = null;

        base.CloseWindow();
    }
}
