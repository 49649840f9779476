/*
 * Pooled UI list of shop cards keyed by element Id. UpdateContainer adds a card for each available
 * element not yet present, then refreshes every card's visibility, icon, prices and lock state
 * from the flags MyShopController computed. It then selects the first card enumerated, reorders
 * siblings and toggles the empty-list label from the controller's shown-item count. It only reads
 * those flags, so they must be updated before it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIShopContainer : UIContainerWithPool<UILockedObject, BaseLockedObject>
{
  [HideInInspector]
  public UIShopElement selectedShopElement;
  public GameObject noItems;

  protected override string GetKey(BaseLockedObject origin)
  {
    return origin.Id;
  }

  public void UpdateContainer()
  {
    Dictionary<string, ShopElement> allShopElementsDict = MonoSingleton<GameController>.Instance.MagicBox.GetAllShopElementsDict();
    bool flag = true;
    foreach (KeyValuePair<string, ShopElement> keyValuePair in allShopElementsDict)
    {
      // Cards are only added here; elements that leave the shop keep any existing card.
      if (!this.Contains(keyValuePair.Value) && keyValuePair.Value.AvailableInMyShop)
        this.Add(keyValuePair.Value, false);
    }
    Dictionary<string, UILockedObject> items = this.GetAllItems();
    foreach (UILockedObject uiLockedObject1 in items.Values)
    {
      ShopElement origin = (ShopElement) uiLockedObject1.Origin;
      UIShopElement uiShopElement = (UIShopElement) uiLockedObject1;
      uiShopElement.ParentContainer = this;
      uiShopElement.ShowInMyShop(origin.visibleInMyShop);
      uiShopElement.Init(origin.shopElementType);
      uiShopElement.UpdateImage();
      // Only the first card enumerated gets selected on each refresh.
      if (flag)
      {
        uiShopElement.OnIconSkinClick();
        flag = false;
      }
    }
    // False sorts before true, so cards go locked first, then hidden, then buyable before
    // unbuyable; each SetAsLastSibling call places the cards in that order. For example, a locked
    // buyable card ends before a locked unbuyable one, and both end before any unlocked card.
    foreach (UILockedObject uiLockedObject2 in items.OrderBy<KeyValuePair<string, UILockedObject>, bool>(x => ((ShopElement) x.Value.Origin).Unlocked).ThenBy<KeyValuePair<string, UILockedObject>, bool>(x => ((ShopElement) x.Value.Origin).visibleInMyShop).ThenBy<KeyValuePair<string, UILockedObject>, bool>(x => !((ShopElement) x.Value.Origin).canBuy).ToDictionary<KeyValuePair<string, UILockedObject>, string, UILockedObject>(x => x.Key, x => x.Value).Values)
      uiLockedObject2.transform.SetAsLastSibling();
    // The label depends on the controller's count, not on how many cards exist.
    this.ShowNoItemsText((int) MonoSingleton<GameController>.Instance.MyShop.GetShowedItemsCount == 0);
  }

  private void ShowNoItemsText(bool status)
  {
    this.noItems.SetActive(status);
  }

  public UIShopElement GetUIElementByOrigin(ShopElement shopElement)
  {
    return (UIShopElement) this.GetByOrigin(shopElement);
  }
}
