/*
 * One shop card. It loads its icon by element type from the common asset bundle, shows both
 * prices, and switches between unlocked and locked looks. Locked cards show the purchase buttons
 * when canBuy is set; otherwise they show a localized text filled with the match-3 condition
 * value. Button handlers forward to MyShopController with the card's Origin cast to ShopElement.
 * The selected card is stored on the parent UIShopContainer, so only one card per container is
 * selected at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIShopElement : UILockedObject
{
  public Button purchaseByCoins;
  public Button purchaseByKeys;
  public TextMeshProUGUI priceCoins;
  public TextMeshProUGUI priceKeys;
  public GameObject textElementBG;
  public GameObject greyBG;

  public void Init(ShopElementType elType)
  {
    string directoryPath = string.Empty;
    // PlantSeed and any other type fall back to the MyShop folder.
    switch (elType)
    {
      case ShopElementType.Pet:
        directoryPath = "Pets";
        break;
      default:
        directoryPath = "MyShop";
        break;
      case ShopElementType.Skin:
        directoryPath = "CharacterSkins";
        break;
      case ShopElementType.Building:
        directoryPath = "Customization/MyShop";
        break;
    }
    this.PhotoImage.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", directoryPath, this.Origin.SpriteName, "png", true);
        // Origin must be a ShopElement or the cast throws.
        this.SetPricesForButtons((ShopElement) this.Origin);
  }

  public override void UpdateImage()
  {
    // Unlocked cards hide the lock sprite, both buttons and the locked text; ActiveSprite is
    // changed only in the locked branch.
    if (this.Origin.Unlocked)
    {
      this.LockedSprite.SetActive(false);
      this.purchaseByCoins.gameObject.SetActive(false);
      this.purchaseByKeys.gameObject.SetActive(false);
      this.ShowLockedText(false);
    }
    else
    {
      bool canBuy = ((ShopElement) this.Origin).canBuy;
      this.purchaseByCoins.gameObject.SetActive(canBuy);
      this.purchaseByKeys.gameObject.SetActive(canBuy);
      this.ShowLockedText(!canBuy);
      this.LockedSprite.SetActive(true);
      this.ActiveSprite.SetActive(false);
    }
    this.greyBG.SetActive(!this.Origin.Unlocked);
    this.textElementBG.gameObject.SetActive(this.Origin.Unlocked);
  }

  public override void OnIconSkinClick()
  {
    // Deselects the container's previous card before selecting this one; outside a UIShopContainer
    // only this card's state changes.
    if (this.ParentContainer is UIShopContainer parentContainer)
    {
      if (parentContainer.selectedShopElement != null)
        parentContainer.selectedShopElement.SetState(false);
      parentContainer.selectedShopElement = this;
    }
    this.SetState(true);
  }

  private void ShowLockedText(bool status)
  {
    if (status)
      this.textElementWhenLocked.text = string.Format(Language.Get("MyShop.AvailableFrom", "Journal"), ((ShopElement) this.Origin).match3Condition.conditionValue);
    this.textElementWhenLocked.gameObject.SetActive(status);
  }

  private void SetPricesForButtons(ShopElement shopElement)
  {
    this.priceCoins.text = shopElement.costCoins.ToString();
    this.priceKeys.text = shopElement.costKeys.ToString();
  }

  /// <summary>
  /// Hides the whole card GameObject when the element is not visible in the shop.
  /// </summary>
  public void ShowInMyShop(bool status)
  {
    this.gameObject.SetActive(status);
  }

  public void TryBuyElementByCoins()
  {
    MonoSingleton<GameController>.Instance.MyShop.TryBuyElementByCoins((ShopElement) this.Origin);
  }

  public void TryBuyElementByStars()
  {
    MonoSingleton<GameController>.Instance.MyShop.TryBuyElementByStars((ShopElement) this.Origin);
  }

  public void BuyByCoins()
  {
    MonoSingleton<GameController>.Instance.MyShop.BuyByCoins((ShopElement) this.Origin);
  }

  public void BuyByStars()
  {
    MonoSingleton<GameController>.Instance.MyShop.BuyByStars((ShopElement) this.Origin);
  }
}
