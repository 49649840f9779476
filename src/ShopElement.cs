/*
 * Serializable shop item: type, coin and key prices, optional quest to start and building skin,
 * runtime visibility and buyable flags, and three unlock conditions.
 */
using System;

[Serializable]
public class ShopElement : BaseLockedObject
{
  public ShopElementType shopElementType;
  public string questToStartId;
  public string buildingSkinId;
  public uint costCoins;
  public uint costKeys;
  public bool visibleInMyShop;
  public bool canBuy;
  public ShopElementCondition questCondition;
  public ShopElementCondition buildingCondition;
  public ShopElementCondition match3Condition;
}
