using System;

/// <summary>
/// One condition of a shop element: when check is set, conditionValue names what must be reached
/// (a quest id, a building name or a match-3 level number); MyShopController tests it.
/// </summary>
[Serializable]
public struct ShopElementCondition
{
  public bool check;
  public string conditionValue;
}
