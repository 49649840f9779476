/*
 * Drives a pet-feeding hint. Stage 0 fills the text with the named pet's feeding interval and
 * count, and the button moves the hint to stage 1.
 */
using Assets.Scripts.Core;

public class UIFUEDCDogFeed : UIRichFUEObject
{
	public override void SwitchStage(int stageIndex)
	{
		base.SwitchStage(stageIndex);
		switch (stageIndex)
		{
		case 0:
			OnSwitchStage0();
			break;
		}
	}

	public void OnSwitchStage0()
	{
		string petName = (_fueWindow.FUEParams as DCFUEParams).PetName;
		PetAnimal petAnimalByName = MonoSingleton<GameController>.Instance.MagicBox.GetPetAnimalByName(petName);
		// The text is overwritten, so its {0} and {1} placeholders are gone after the first fill.
		_fueWindow.textElement.text = string.Format(_fueWindow.textElement.text, MonoSingleton<GameController>.Instance.MyPets.GetTimeBetweenEating(petAnimalByName), petAnimalByName.EatingCount);
	}

	public void OnButtonClick()
	{
		SwitchStage(1);
	}
}
