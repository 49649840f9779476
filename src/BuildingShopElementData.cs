/*
 * Creatable shop element asset that adds a skinId string to the shop element data.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BuildingShopElementData", menuName = "Scriptable Objects/UIShop/BuildingShopElementData")]
public class BuildingShopElementData : UIShopElementData
{
    public string skinId;

}
