/*
 * Editor asset listing shop element definitions for the UI shop.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "UIShopData", menuName = "Scriptable Objects/UIShop/UIShopData")]
public class UIShopData : ScriptableObject
{
  public List<UIShopElementData> elements;
}
