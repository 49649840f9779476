/*
 * Plantation icon for the need-water state; clicking waters the plantation through the plantation
 * controller, passing the plant element found by the plantation's id.
 */
using Match3Engine;
public class UIPlantationIconNeedWater : UIPlantationIconBase
{
	public override PlantElement.PlantPourStatus GetIconType()
	{
		return PlantElement.PlantPourStatus.NeedWater;
	}

	public override void OnIconClick()
	{
		MonoSingleton<GameController>.Instance.Plantation.PourPlantation(MonoSingleton<GameController>.Instance.MagicBox.GetPlantElementByName(_parent.id), _parent);
	}
}
