/*
 * Works out which shop elements are visible and purchasable, counts the shown ones, and carries
 * out purchases and unlocks. OnGameReset and entering GardenScene run UpdateShopElementsStatus. It
 * sets each available element's visibleInMyShop and canBuy flags, seeds the shopElementsStatus
 * snapshot on the first pass after a reset, and marks the Shop notifier unviewed when a flag
 * differs from that snapshot. Buying has separate steps: the TryBuy methods only test the balance
 * and open a confirm popup or a bank or match-3 fallback, while the BuyBy methods spend the
 * currency. UnlockElement applies the type-specific effect, saves, and may start a linked quest.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using DG.Tweening;
using UnityEngine;

public class MyShopController : IGameUnit
{
  /// <summary>
  /// Number of AvailableInMyShop elements that also pass every visibility check;
  /// UpdateShopElementsStatus increments it and CanShowInMyShop decrements it on failure.
  /// </summary>
  private uint _showedItemsCount;
  /// <summary>
  /// Last known canBuy and visibility flags per element id, used to detect changes between updates.
  /// </summary>
  private Dictionary<string, MyShopController.ShopStatus> shopElementsStatus;

  public uint GetShowedItemsCount => this._showedItemsCount;

  public void OnGameReset()
  {
    Dictionary<string, ShopElement> allShopElementsDict = MonoSingleton<GameController>.Instance.MagicBox.GetAllShopElementsDict();
    // A fresh empty snapshot makes the next update reseed it from current flags, so a reset by
    // itself never raises the Shop notifier.
    this.shopElementsStatus = new Dictionary<string, MyShopController.ShopStatus>();
    this.UpdateShopElementsStatus(allShopElementsDict);
  }

  public void OnGameStart()
  {
  }

  public void OnLevelChanged(string levelName)
  {
    // Only the garden scene triggers a recount; other level changes leave the flags as they were.
    if (!"GardenScene".Equals(levelName))
      return;
    this.UpdateShopElementsStatus(MonoSingleton<GameController>.Instance.MagicBox.GetAllShopElementsDict());
  }

  public void UpdateShopElementsStatus(Dictionary<string, ShopElement> items)
  {
    // Count restarts each pass; for example, 5 available elements of which 2 fail a check end at
    // 3.
    this._showedItemsCount = 0U;
    foreach (ShopElement shopElement in items.Values)
    {
      if (shopElement.AvailableInMyShop)
      {
        // Incremented before CanShowInMyShop runs, because that call decrements on failure and the
        // two must pair up.
        ++this._showedItemsCount;
        shopElement.visibleInMyShop = this.CanShowInMyShop(shopElement);
        // Purchasability depends only on the match-3 level requirement, independent of visibility.
        shopElement.canBuy = this.CheckMatch3LevelCondition(shopElement);
      }
    }
    // Elements not available in the shop keep their old flags but are still recorded here and
    // compared below; once filled, the snapshot is not reseeded, and ids missing from it are
    // skipped by the change check.
    if (this.shopElementsStatus.Count < 1)
    {
      foreach (KeyValuePair<string, ShopElement> keyValuePair in items)
        this.shopElementsStatus.Add(keyValuePair.Key, new MyShopController.ShopStatus(keyValuePair.Value.canBuy, keyValuePair.Value.visibleInMyShop));
    }
    if (!this.CheckForChahges(items))
      return;
    // Any change in either flag marks the Shop notification as not viewed.
    MonoSingleton<GameController>.Instance.UINotifications.SetViewedNotifier("Shop", false);
  }

  /// <summary>
  /// Compares each element with the snapshot and writes changes back in place, so each change is
  /// reported once; each rewrite keeps the other field from the snapshot, and the result is true if
  /// any field changed.
  /// </summary>
  private bool CheckForChahges(Dictionary<string, ShopElement> items)
  {
    bool flag = false;
    foreach (KeyValuePair<string, ShopElement> keyValuePair in items)
    {
      if (this.shopElementsStatus.ContainsKey(keyValuePair.Key))
      {
        if (this.shopElementsStatus[keyValuePair.Key].visibleInMyShop != keyValuePair.Value.visibleInMyShop)
        {
          this.shopElementsStatus[keyValuePair.Key] = new MyShopController.ShopStatus(this.shopElementsStatus[keyValuePair.Key].canBuy, keyValuePair.Value.visibleInMyShop);
          flag = true;
        }
        if (this.shopElementsStatus[keyValuePair.Key].canBuy != keyValuePair.Value.canBuy)
        {
          this.shopElementsStatus[keyValuePair.Key] = new MyShopController.ShopStatus(keyValuePair.Value.canBuy, this.shopElementsStatus[keyValuePair.Key].visibleInMyShop);
          flag = true;
        }
      }
    }
    return flag;
  }

  /// <summary>
  /// Checks run in order: quest, then building, then the skin or seed check for those types. The
  /// first failure returns false and decrements _showedItemsCount once, so calling this outside
  /// UpdateShopElementsStatus shifts the count.
  /// </summary>
  public bool CanShowInMyShop(ShopElement shopElement)
  {
    bool flag = this.CheckQuestCondition(shopElement);
    if (!flag)
    {
      --this._showedItemsCount;
      return flag;
    }
    bool showInMyShop = this.CheckBuildingCondition(shopElement);
    if (!showInMyShop)
    {
      --this._showedItemsCount;
      return showInMyShop;
    }
    if (shopElement.shopElementType == ShopElementType.Skin)
    {
      showInMyShop = this.CheckSkin(shopElement);
      if (!showInMyShop)
      {
        --this._showedItemsCount;
        return showInMyShop;
      }
    }
    if (shopElement.shopElementType == ShopElementType.PlantSeed)
    {
      showInMyShop = this.CheckPlantSeed(shopElement);
      if (!showInMyShop)
      {
        --this._showedItemsCount;
        return showInMyShop;
      }
    }
    return showInMyShop;
  }

  private bool CheckQuestCondition(ShopElement shopElement)
  {
    // A disabled condition passes.
    if (shopElement.questCondition.check)
    {
      Quest questByName = MonoSingleton<QuestSystem>.Instance.GetQuestByName(shopElement.questCondition.conditionValue);
      // Inside this branch the returned expression always evaluates to false: a missing or
      // unfinished quest fails.
      if (questByName == null || questByName.Status != Quest.State.Complete)
        return questByName != null && questByName.Status == Quest.State.Complete;
    }
    return true;
  }

  private bool CheckBuildingCondition(ShopElement shopElement)
  {
      // Passes when the condition is off or a building with the condition's name exists.
      if (!shopElement.buildingCondition.check)
        return true;
    Building buildingByName = MonoSingleton<GameController>.Instance.Locations.GetBuildingByName(shopElement.buildingCondition.conditionValue);
    return buildingByName != null;
  }

  private bool CheckMatch3LevelCondition(ShopElement shopElement)
  {
    if (!shopElement.match3Condition.check)
        return true;
    int result;
    // An unparsable value leaves the threshold at 0; for example "12" requires match-3 level 12 or
    // higher.
    int.TryParse(shopElement.match3Condition.conditionValue, out result);
    return MonoSingleton<GameController>.Instance.GetMatch3Level() >= result;
  }

  private bool CheckSkin(ShopElement shopElement)
  {
    // A skin is shown only if a character named after the element exists.
    return MonoSingleton<GameController>.Instance.Characters.GetCharacterByName(shopElement.ElementName) != null;
  }

  /// <summary>
  /// A seed is shown only while it is not yet unlocked, its plant is unlocked, and the last
  /// character of the Id, read as a digit, equals the plant's current seed count. For example, an
  /// Id ending in "2" shows when CurrentSeedCount is 2. A non-digit last character parses to 0.
  /// </summary>
  private bool CheckPlantSeed(ShopElement shopElement)
  {
    if (!shopElement.Unlocked)
    {
      PlantElement plantElementByName = MonoSingleton<GameController>.Instance.MagicBox.GetPlantElementByName(shopElement.ElementName);
      if (plantElementByName != null)
      {
        int result = 0;
        int.TryParse(shopElement.Id[shopElement.Id.Length - 1].ToString(), out result);
        return plantElementByName.Unlocked && result == plantElementByName.CurrentSeedCount;
      }
      // A missing plant is logged and the seed stays hidden.
      Debug.LogError("Can't find plant: shopElementName - " + shopElement.ElementName);
      return false;
    }
    return false;
  }

  public void TryBuyElementByCoins(ShopElement shopElement)
  {
    int costCoins = (int) shopElement.costCoins;
    // A cost above int.MaxValue turns negative after the cast and counts as unaffordable;
    // otherwise the element is affordable when its cost is at most the coin balance.
    int num = costCoins < 0 ? 0 : (costCoins <= MonoSingleton<StorageController>.Instance.Progress.Coins ? 1 : 0);
    this.PurchaseShopElement(shopElement, num != 0, true);
  }

  public void TryBuyElementByStars(ShopElement shopElement)
  {
    // The star price is read from costKeys.
    this.PurchaseShopElement(shopElement, MonoSingleton<StorageController>.Instance.Progress.Stars >= (int) shopElement.costKeys, false);
  }

  public void BuyByCoins(ShopElement shopElement)
  {
    int costCoins = (int) shopElement.costCoins;
    // Analytics are tracked only when spending succeeds and an analytics instance exists; a failed
    // spend returns without feedback.
    if (!MonoSingleton<GameController>.Instance.TrySpendCoins(costCoins, false) || !MonoSingleton<AnalyticsController>.HasInstance)
      return;
    MonoSingleton<AnalyticsController>.Instance.TrackMyShopPurchaseMade(shopElement.Id, costCoins, 0);
  }

  public void BuyByStars(ShopElement shopElement)
  {
    int costKeys = (int) shopElement.costKeys;
    if (!MonoSingleton<GameController>.Instance.TrySubstractStars(costKeys) || !MonoSingleton<AnalyticsController>.HasInstance)
      return;
    MonoSingleton<AnalyticsController>.Instance.TrackMyShopPurchaseMade(shopElement.Id, 0, costKeys);
  }

  /// <summary>
  /// purchasedStatus carries the affordability result. When it is false, coin buys open the bank's
  /// offers tab and star buys go to match-3. When it is true, the confirm popup receives the
  /// element and the currency type.
  /// </summary>
  private void PurchaseShopElement(ShopElement shopElement, bool purchasedStatus, bool bycoins)
  {
    if (!purchasedStatus)
    {
      if (bycoins)
        this.ShowBankOffersPopUp();
      else
        this.ShowMatch3PopUp();
    }
    else
    {
      UIConfirmPurchasePopUp window = UIMainController.Instance.GetWindow<UIConfirmPurchasePopUp>("ConfirmPurchasePopUp");
      window.SetData(shopElement, bycoins);
      window.OpenWindow();
    }
  }

  private void ShowBankOffersPopUp()
  {
    UIBankPopup window = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
    window.OpenPopup(x => {});
    window.OnOffersTabClick();
    window.SetSource("Default", "Shop");
  }

  private void ShowMatch3PopUp()
  {
    // The journal is closed before match-3 starts; without a game UI window nothing starts.
    UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal").CloseWindow();
    UIGameWindow window = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
    if (window == null)
      return;
    window.OnStartMatch3ButtonClick();
  }

  /// <summary>
  /// The unlock flag is set for every type, but only the four listed types get an extra effect; the
  /// others get only the flag, the save and the quest.
  /// </summary>
  public void UnlockElement(ShopElement shopElement)
  {
    shopElement.Unlocked = true;
    switch (shopElement.shopElementType)
    {
      case ShopElementType.Pet:
        this.PurchasePet(shopElement);
        break;
      case ShopElementType.Skin:
        this.PurchaseSkin(shopElement);
        break;
      case ShopElementType.Building:
        this.PurchaseBuilding(shopElement);
        break;
      case ShopElementType.PlantSeed:
        this.PurchasePlantSeed(shopElement);
        break;
    }
    // Saves after the type-specific changes so those changes are included.
    MonoSingleton<StorageController>.Instance.SaveAll(false);
    this.StartQuestWhenPurchased(shopElement);
  }

  private void PurchasePet(ShopElement shopElement)
  {
    UIQuestJournalWindow journalWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
    // Pets are looked up by element Id, while skins resolve their character by ElementName.
    PetAnimal petAnimalByName = MonoSingleton<GameController>.Instance.MagicBox.GetPetAnimalByName(shopElement.Id);
    MonoSingleton<GameController>.Instance.MyPets.UnlockPetAndCreateCharacter(petAnimalByName, true);
    petAnimalByName.CurrentEatState = PetAnimal.EatState.NeedEat;
    shopElement.AvailableInMyShop = false;
    UIShopElement uiElementByOrigin = journalWindow.shopContainer.GetUIElementByOrigin(shopElement);
    // The card shrinks to zero over 0.5 seconds and is removed from the container only when the
    // tween completes.
    uiElementByOrigin.GetComponent<RectTransform>().DOScale(Vector3.zero, 0.5f).OnComplete((TweenCallback) (() => journalWindow.shopContainer.Remove((UILockedObject) uiElementByOrigin)));
  }

  private void PurchaseSkin(ShopElement shopElement)
  {
    UIQuestJournalWindow journalWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
    shopElement.AvailableInMyShop = false;
    CharacterSkin petSkinById = MonoSingleton<GameController>.Instance.MagicBox.GetPetSkinById(shopElement.Id);
    // The skin is unlocked only if a skin with this Id exists; applying it needs a character named
    // ElementName, which CheckSkin required before the card was shown.
    if (petSkinById != null)
    {
      petSkinById.Unlocked = true;
      MonoSingleton<GameController>.Instance.Characters.GetCharacterByName(shopElement.ElementName).SetCharacterSkin(shopElement.Id);
    }
    UIShopElement uiElementByOrigin = journalWindow.shopContainer.GetUIElementByOrigin(shopElement);
    uiElementByOrigin.GetComponent<RectTransform>().DOScale(Vector3.zero, 0.5f).OnComplete((TweenCallback) (() => journalWindow.shopContainer.Remove((UILockedObject) uiElementByOrigin)));
  }

  /// <summary>
  /// Looks up the skin id in SkinOptions first, then in SkinProgress, then marks it purchased and
  /// applies it. A missing building, empty skin id or unknown id changes nothing.
  /// </summary>
  private void PurchaseBuilding(ShopElement shopElement)
  {
    Building buildingByName = MonoSingleton<GameController>.Instance.Locations.GetBuildingByName(shopElement.ElementName);
    if (buildingByName == null || string.IsNullOrEmpty(shopElement.buildingSkinId))
      return;
    if (buildingByName.SkinOptions.ContainsKey(shopElement.buildingSkinId))
    {
      buildingByName.SkinOptions[shopElement.buildingSkinId].Purchased = true;
      buildingByName.TryUpdateCustomization(buildingByName.SkinOptions[shopElement.buildingSkinId]);
    }
    else
    {
      if (!buildingByName.SkinProgress.ContainsKey(shopElement.buildingSkinId))
          return;
      buildingByName.SkinProgress[shopElement.buildingSkinId].Purchased = true;
      buildingByName.TryUpdateCustomization(buildingByName.SkinProgress[shopElement.buildingSkinId]);
    }
  }

  /// <summary>
  /// Adds a seed to the same-named plantation, refreshes that plant's growing state and takes the
  /// element out of the shop; no card animation runs for seeds.
  /// </summary>
  private void PurchasePlantSeed(ShopElement shopElement)
  {
    PlantationController plantation = MonoSingleton<GameController>.Instance.Plantation;
    plantation.AddSeedToPlantation(shopElement.ElementName);
    plantation.ChangePlantsGrowingState(MonoSingleton<GameController>.Instance.MagicBox.GetPlantElementByName(shopElement.ElementName), plantation.GetPlantationById(shopElement.ElementName));
    shopElement.AvailableInMyShop = false;
  }

  /// <summary>
  /// Starts the linked quest when its id is set and found, and subscribes so that completion saves
  /// and triggers the shop tutorial step.
  /// </summary>
  private void StartQuestWhenPurchased(ShopElement shopElement)
  {
    if (string.IsNullOrEmpty(shopElement.questToStartId))
      return;
    Quest questByName = MonoSingleton<QuestSystem>.Instance.GetQuestByName(shopElement.questToStartId);
    if (questByName == null)
      return;
    questByName.Start(false, true);
    questByName.OnCompleted += new Action<Quest>(this.Quest_OnCompleted);
  }

  private void Quest_OnCompleted(Quest quest)
  {
    MonoSingleton<StorageController>.Instance.SaveAll(false);
    // Unsubscribing keeps a later completion of the same quest from running this handler again.
    quest.OnCompleted -= new Action<Quest>(this.Quest_OnCompleted);
    MonoSingleton<GameController>.Instance.FUE.TryShowFUEConditionsByName("dc_shop_step3", false);
  }

  /// <summary>
  /// Per-element snapshot for change detection; the constructor takes canBuy first, then
  /// visibility, the reverse of field order.
  /// </summary>
  private struct ShopStatus
  {
    public bool visibleInMyShop;
    public bool canBuy;

    public ShopStatus(bool _canBuy, bool _visibleInMyShop)
    {
      this.visibleInMyShop = _visibleInMyShop;
      this.canBuy = _canBuy;
    }
  }
}
