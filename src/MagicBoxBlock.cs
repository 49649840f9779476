/*
 * Save block that mirrors the MagicBox state of the GameController singleton: character and pet
 * skins, pet animals, shop elements and garden plants, plus a shop open level and a bit-flag field
 * for shop steps. UpdateBlock clears each list and refills it from the live objects, so all five
 * lists must be non-null first. Shop step progress is kept as a plain int so it serializes as a
 * number; CheckFUEShopFlags and AddFUEShopFlag cast it to FUEsShopStep to test and set bits.
 */
using System.Collections.Generic;
using GameDevWare.Serialization;

[TypeSerializer(typeof(MagicBoxBlockSerializer))]
public class MagicBoxBlock 
{
	[ExtendedDataMember("CharacterSkins")]
	public List<CharacterSkinSaveItem> CharacterSkins { get; set; }

	[ExtendedDataMember("PetSkins")]
	public List<CharacterSkinSaveItem> PetSkins { get; set; }

	[ExtendedDataMember("PetAnimals")]
	public List<PetAnimalSaveItem> PetAnimals { get; set; }

	[ExtendedDataMember("MyShop")]
	public List<MyShopSaveItem> MyShop { get; set; }

	[ExtendedDataMember("MyGarden")]
	public List<MyGardenSaveItem> MyGarden { get; set; }

    [ExtendedDataMember("msol")]
    public int MyShopOpenLevel { get; set; }


    [ExtendedDataMember("FUESh")]
    public int FUEShopStep { get; set; }

	/// <summary>
	/// Steps combine by bitwise OR; All sets the lower 31 bits, so it includes every defined step.
	/// </summary>
	public enum FUEsShopStep
	{
		None = 0, 						
		FirstEnable = 1 << 0,
		OpenTab = 1 << 1,
		BuyElement = 1 << 2,
		All = 0x7FFFFFFF
	}

	/// <summary>
	/// Updates the block.
	/// </summary>
	public void UpdateBlock()
	{
		UpdateCharacterSkins();
		UpdatePetSkins();
		UpdatePetAnimals();
		UpdateMyShop();
		UpdateMyGarden();
	}

	/// <summary>
	/// Checks that all required shop steps are set and all absent ones are not.
	/// </summary>
	public bool CheckFUEShopFlags(FUEsShopStep required = FUEsShopStep.None, FUEsShopStep absent = FUEsShopStep.None)
	{
		var state = (FUEsShopStep)FUEShopStep;
		if((state & required) != required)
		{
			return false;
		}
		// Inverting state keeps only unset bits: with state 3 (FirstEnable and OpenTab) and absent
		// OpenTab, ~3 & 2 is 0, not 2, so the check fails. With the None defaults both tests pass.
		if((~(int)state & (int)absent) != (int)absent)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Adds the fue shop flag.
	/// </summary>
	public void AddFUEShopFlag(FUEsShopStep add)
	{
		var state = (FUEsShopStep)FUEShopStep;
		// This method only adds bits; it never clears a step once recorded.
		FUEShopStep = (int)(state | add);
	}

	void UpdatePetSkins()
	{
		PetSkins.Clear();

		// Pet and character skins share CharacterSkinSaveItem, copying Id, Unlocked and Available.
		foreach (CharacterSkin s in MonoSingleton<GameController>.Instance.MagicBox.GetAllPetSkins())
		{
			var SaveItem = new CharacterSkinSaveItem();
			SaveItem.Id = s.Id;
			SaveItem.Unlocked = s.Unlocked;
			SaveItem.IsAvailable = s.Available;
			PetSkins.Add(SaveItem);
		}
	}

	void UpdateCharacterSkins()
	{
		CharacterSkins.Clear();

		foreach (CharacterSkin s in MonoSingleton<GameController>.Instance.MagicBox.GetAllCharacterSkins())
		{
			var SaveItem = new CharacterSkinSaveItem();
			SaveItem.Id = s.Id;
			SaveItem.Unlocked = s.Unlocked;
			SaveItem.IsAvailable = s.Available;
			CharacterSkins.Add(SaveItem);
		}
	}

	void UpdatePetAnimals()
	{
		PetAnimals.Clear();

		foreach (PetAnimal p in MonoSingleton<GameController>.Instance.MagicBox.GetAllPetAnimals())
		{
			var SaveItem = new PetAnimalSaveItem();
			SaveItem.Id = p.Id;
			SaveItem.Unlocked = p.Unlocked;
			SaveItem.CurrentEatingCount = p.CurrentEatingCount;
			SaveItem.LastEatTime = p.LastEatTime;
			PetAnimals.Add(SaveItem);
		}
	}

	void UpdateMyShop()
	{
		MyShop.Clear();

		foreach (ShopElement s in MonoSingleton<GameController>.Instance.MagicBox.GetAllShopElements())
		{
			var SaveItem = new MyShopSaveItem();
			SaveItem.Id = s.Id;
			SaveItem.AvailableInMyShop = s.AvailableInMyShop;
            SaveItem.Unlocked = s.Unlocked;
            MyShop.Add(SaveItem);
		}
	}

	void UpdateMyGarden()
	{
		MyGarden.Clear();

		foreach (PlantElement p in MonoSingleton<GameController>.Instance.MagicBox.GetAllPlantElements())
		{
			var SaveItem = new MyGardenSaveItem();
			SaveItem.Id = p.Id;
			SaveItem.Unlocked = p.Unlocked;
			SaveItem.IsAvailable = p.Available;
			SaveItem.CurrentPourCount = p.currentPourCount;
			SaveItem.CurrentSeedLevel = p.currentSeedLevel;
			SaveItem.CurrentRewardCount = p.currentRewardCount;
			SaveItem.LastPourTime = p.lastPourTime;
			MyGarden.Add(SaveItem);
		}
	}
}
