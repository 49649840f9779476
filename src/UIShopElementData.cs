/*
 * Editor asset describing one shop element: type, ids, icon, prices, quest to start on purchase,
 * building skin id, and the quest, building and match-3 unlock conditions.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "UIShopElementData", menuName = "Scriptable Objects/UIShop/UIShopElementData")]
public class UIShopElementData : ScriptableObject
{
  public ShopElementType shopElementType;
  public string id;
  public string elementName;
  public string iconName;
  [Tooltip("Quest Id - quest that will be activated when player buy this element")]
  public string questToStartId;
  public uint costCoins;
  public uint costKeys;
  public string buildingSkinId;
  [Header("Сonditions:")]
  public ShopElementCondition questCondition;
  public ShopElementCondition buildingCondition;
  public ShopElementCondition match3Condition;
}
