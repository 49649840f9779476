/*
 * Plantation icon for the reward state: clicking takes the plantation's reward, but for the
 * Watermelon plantation a FUE marker and the dc_plant FUE conditions can come first.
 */
using Match3Engine;
using UnityEngine;

public class UIPlantationIconGetReward : UIPlantationIconBase
{
    [SerializeField]
    private GameObject _fueObject;

	public override void AttachToBuilding(Plantation plant)
	{
		base.AttachToBuilding(plant);
		if (this._fueObject != null)
		{
			this._fueObject.SetActive(ShouldDisplayFUEIcon());
		}
	}

	public override PlantElement.PlantPourStatus GetIconType()
	{
		return PlantElement.PlantPourStatus.GetReward;
	}

	public override void OnIconClick()
	{
		// When the dc_plant FUE conditions show for Watermelon, the click only hides the marker
		// and no reward is taken.
		if ("Watermelon".Equals(_parent.id) && MonoSingleton<GameController>.Instance.FUE.TryShowFUEConditionsByName("dc_plant", true)) {
			_fueObject.SetActive(false);
			return;
		}
		MonoSingleton<GameController>.Instance.Plantation.TakeReward(MonoSingleton<GameController>.Instance.MagicBox.GetPlantElementByName(_parent.id), _parent);
	}

	public bool ShouldDisplayFUEIcon()
	{
		FUEConditions feuConditions;
		// True only for Watermelon with dc_plant conditions met; the out conditions are not used.
		if ("Watermelon".Equals(_parent.id) && MonoSingleton<GameController>.Instance.FUE.CheckFUEConditionsByName("dc_plant", out feuConditions))
		{
			return true;
		}
		return false;
	}
}
