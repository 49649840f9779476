/*
 * Holds the game's catalogs of character skins, pet skins, pets, shop items and garden plants,
 * each keyed by id in its own dictionary. ReadXml fills skins and pets from a settings XML, and
 * ReadShopElementsData and ReadPlantElementsData fill shop and plant entries from settings assets.
 * All of these must run before ApplyProgress, which only overwrites state on entries already
 * loaded and then tells open windows the collection changed. Lookups return null for unknown ids,
 * and IsShowMagixBoxButton reads the restored unlock state to decide whether the collection button
 * appears.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Assets.Scripts.Core;
using UnityEngine;
using UnityEngine.Serialization;

// ReSharper disable once CheckNamespace
// ReSharper disable once ConvertConstructorToMemberInitializers
public class MagicBoxController
{
	#region Inner types
	/// <summary>
	/// Bit flags, so steps combine: OpenTab | BuyElement is 2 + 4 = 6, and All sets every bit below
	/// the sign bit, so it covers any combination.
	/// </summary>
	[Flags]
	public enum FUEsShopStep
	{
		None = 0,
		FirstEnable = 1 << 0,
		OpenTab = 1 << 1,
		BuyElement = 1 << 2,
		All = int.MaxValue,
	}
	
	public enum UnlockItemsType
	{
		SkinsUnlock,
		PetsUnlock,
		GrowArea
	}
	#endregion

	#region Fields
	private const string XML_NAME = "magicbox";
	private Dictionary<string, CharacterSkin> _characterSkins = new Dictionary<string, CharacterSkin>();
	private Dictionary<string, CharacterSkin> _petSkins = new Dictionary<string, CharacterSkin>();
	private Dictionary<string, PetAnimal> _petAnimals = new Dictionary<string, PetAnimal>();
	private Dictionary<string, ShopElement> _shopElements = new Dictionary<string, ShopElement>();
	private Dictionary<string, PlantElement> _plantElements = new Dictionary<string, PlantElement>();
	#endregion

	#region Constructor
	public MagicBoxController()
	{
	}
	#endregion
	public void AddFUEShopFlag(MagicBoxController.FUEsShopStep step)
	{}
	#region Getters/setters
	/// <summary>
	/// Returns null rather than an empty sequence when no skins are loaded, so callers must check
	/// for null. The pet animal, shop and plant getters return the possibly empty collection
	/// instead.
	/// </summary>
	public IEnumerable<CharacterSkin> GetAllCharacterSkins()
	{
		if (_characterSkins.Count == 0)
		{
			return null;
		}
		
		return _characterSkins.Values;
	}
	
	public IEnumerable<CharacterSkin> GetAllPetSkins()
	{
		if (_petSkins.Count == 0)
		{
			return null;
		}

		return _petSkins.Values;
	}

	public IEnumerable<PetAnimal> GetAllPetAnimals()
	{
		return _petAnimals.Values;
	}

	public IEnumerable<ShopElement> GetAllShopElements()
	{
		return _shopElements.Values;
	}
	
	/// <summary>
	/// Hands out the controller's own dictionary, so additions or removals by the caller change
	/// what every other getter sees.
	/// </summary>
	public Dictionary<string, ShopElement> GetAllShopElementsDict()
	{
		return _shopElements;
	}
	
	public IEnumerable<PlantElement> GetAllPlantElements()
	{
		return _plantElements.Values;
	}

	/// <summary>
	/// A null petId makes ContainsKey throw ArgumentNullException. Only GetCharacterSkinByName
	/// guards against null or empty ids.
	/// </summary>
	public PetAnimal GetPetAnimalByName(string petId)
	{
		if (!_petAnimals.ContainsKey(petId))
		{
			return null;
		}
		return _petAnimals[petId];
	}
	
	public CharacterSkin GetCharacterSkinByName(string skinId)
	{
		if (_characterSkins.Count == 0 || string.IsNullOrEmpty(skinId) || !_characterSkins.ContainsKey(skinId))
		{
			return null;
		}
		
		return _characterSkins[skinId];
	}
	
	public CharacterSkin GetPetSkinById(string skinId)
	{
		return _petSkins.Count > 0 && _petSkins.ContainsKey(skinId) ? _petSkins[skinId] : null;
	}
	
	public ShopElement GetShopElementByName(string shopElementId)
	{
		if (!_shopElements.ContainsKey(shopElementId))
		{
			return null;
		}

		return _shopElements[shopElementId];
	}

	public PlantElement GetPlantElementByName(string plantElementId)
	{
		if (!_plantElements.ContainsKey(plantElementId))
		{
			return null;
		}
		
		return _plantElements[plantElementId];
	}
	#endregion
	
	#region Read XMLs
	/// <summary>
	/// Walks the settings XML once and reads the subtree of each wardrope or petanimals element
	/// into the matching dictionary. Each dictionary is cleared first, so a repeat call replaces
	/// its entries rather than merging them. Returns false when the asset is missing or when any
	/// exception occurs while parsing, after logging the message; entries read before the failure
	/// stay in the dictionaries. The reader and stream are closed in finally on every path after
	/// creation.
	/// </summary>
	public bool ReadXml()
	{
		TextAsset textAsset = AssetBundlesLoader.Instance.GetSettingsXMLAsset(null, XML_NAME);

		if (!textAsset)
		{
			Debug.Log("Problem loading journal XML");
			return false;
		}

		MemoryStream stream = new MemoryStream(textAsset.bytes); 
		XmlReader reader = XmlReader.Create(stream);

		try
		{
			reader.MoveToContent();

			while (reader.Read())			
        	{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.Name)
					{
						case "wardrope":
							// ReadSubtree limits the nested ReadToFollowing loop to this element,
							// so skins outside wardrope are not picked up.
							XmlReader reader2 = reader.ReadSubtree();
							reader2.MoveToContent();
							_characterSkins.Clear();
                          
							while (reader2.ReadToFollowing("characterskin"))
							{
								CharacterSkin cs = new CharacterSkin();
								cs.Id = reader2.GetAttribute("id");
								cs.SpriteName = cs.Id;
								cs.ElementName = reader2.GetAttribute("characterName");
								// Only the first skin with a given id is kept; later duplicates
								// are dropped without notice.
								if (!_characterSkins.ContainsKey(cs.Id))
									_characterSkins.Add(cs.Id, cs);
							}
							break;
						case "petanimals":
							XmlReader reader4 = reader.ReadSubtree();
							reader4.MoveToContent();
							_petAnimals.Clear();
                          
							while (reader4.ReadToFollowing("pet"))
							{
								PetAnimal animal = new PetAnimal();
								animal.Id = reader4.GetAttribute("id");
								animal.SpriteName = animal.Id;
								animal.ElementName = reader4.GetAttribute("characterName");
								// Convert.ToSingle turns a missing attribute into 0 and parses
								// with the invariant culture.
								animal.StartPosition.x = Convert.ToSingle(reader4.GetAttribute("positionx"), CultureInfo.InvariantCulture);
								animal.StartPosition.y = Convert.ToSingle(reader4.GetAttribute("positiony"), CultureInfo.InvariantCulture);
								animal.StartPosition.z = Convert.ToSingle(reader4.GetAttribute("positionz"), CultureInfo.InvariantCulture);

								animal.EatingCount = Convert.ToInt32(reader4.GetAttribute("eatingcount"));
								if(ResourceManager.GetGeneralSettings().environment == GeneralSettings.Environment.Production)
								{
									int eatingTime = Convert.ToInt32(reader4.GetAttribute("eatingtime"));
									// Integer arithmetic divides before multiplying. An eatingtime
									// of 24 with an eatingcount of 4 gives 24 / 4 * 3600 = 21600,
									// while 10 with 3 truncates to 3 * 3600 = 10800. Outside
									// Production the spacing is the fixed value 20 instead.
									animal.TimeBetweenEating = eatingTime / animal.EatingCount * Constants.SEC_IN_HOUR;
								}
								else
								{
									animal.TimeBetweenEating = 20;
								}
								
								XmlReader xml = reader4.ReadSubtree();
								while (xml.Read())
								{
									if (reader.NodeType == XmlNodeType.Element)
									{
										switch (reader.Name)
										{
											case "petrewards":
												XmlReader r1 = reader.ReadSubtree();
												animal.ReadPetRewards(r1);
												break;
											case "petSkins":
												XmlReader r2 = reader.ReadSubtree();
												ReadPetSkins(r2);
												break;
										}
									}
								}
									
								// The first pet with a given id wins; a duplicate is still parsed
								// in full before being dropped.
								if (!_petAnimals.ContainsKey(animal.Id))
									_petAnimals.Add(animal.Id, animal);
							}
							break;
						default:
							break;
					}
				}
			}	
		}
		catch(Exception ex)
		{
			Debug.LogError(ex.Message);
			return false;
		}
		finally
		{
			reader.Close();
			stream.Close();	
		}

		return true;
	}
	
	/// <summary>
	/// Reads every skin element from the given reader into _petSkins without clearing it first.
	/// Known ids are not skipped: Dictionary.Add throws ArgumentException on a repeated skinId, and
	/// inside ReadXml that ends the parse with false.
	/// </summary>
	public void ReadPetSkins(XmlReader reader)
	{
		while (reader.ReadToFollowing("skin"))
		{
			string id = reader.GetAttribute("skinId");
			string elName = reader.GetAttribute("elName");

			CharacterSkin cs = new CharacterSkin();
			cs.Id = id;
			cs.SpriteName = cs.Id;
			cs.ElementName = elName;
			_petSkins.Add(id, cs);
		}
	}
	#endregion
	
	#region Read SO settings
	/// <summary>
	/// Rebuilds _shopElements from the UIShopData asset, copying each source entry field by field
	/// into a fresh ShopElement. A missing asset is logged and leaves the old entries untouched.
	/// </summary>
	public void ReadShopElementsData()
	{
		UIShopData uiShopData = AssetBundlesLoader.Instance.GetBundleAssetByName<UIShopData>("settings", "UIShopData", false);
		if(uiShopData == null)
		{
			Debug.LogError("UIShopData not found!");
			return;
		}
		
		_shopElements.Clear();

		for(int i = 0; i < uiShopData.elements.Count; i++)
		{
			ShopElement element = new ShopElement();
			UIShopElementData shopElementSource = uiShopData.elements[i];
			element.Id = shopElementSource.id;
			element.ElementName = shopElementSource.elementName;

			element.SpriteName = shopElementSource.iconName;
			element.questToStartId = shopElementSource.questToStartId;
			element.shopElementType = shopElementSource.shopElementType;
			element.buildingSkinId = shopElementSource.buildingSkinId;

			element.costCoins = shopElementSource.costCoins;
			element.costKeys = shopElementSource.costKeys;
			element.match3Condition = shopElementSource.match3Condition;
			element.buildingCondition = shopElementSource.buildingCondition;
			element.questCondition = shopElementSource.questCondition;

			// An element is kept only when AvailableInMyShop reports true after the copy, and the
			// first entry wins for a repeated id.
			if (!_shopElements.ContainsKey(element.Id) && element.AvailableInMyShop)
			{
				_shopElements.Add(element.Id, element);
			}
		}
	}

	/// <summary>
	/// Rebuilds _plantElements from the MyGardenPlantsData asset in list order. A missing asset
	/// leaves the previous entries in place, and for a repeated id the first entry wins.
	/// </summary>
	public void ReadPlantElementsData()
	{
		MyGardenPlantsData uiPlantsData = AssetBundlesLoader.Instance.GetBundleAssetByName<MyGardenPlantsData>("settings", "MyGardenPlantsData", false);
		if(uiPlantsData == null)
		{
			Debug.LogError("MyGardenPlantsData not found!");
			return;
		}
		
		_plantElements.Clear();
		for(int i = 0; i < uiPlantsData.plants.Count; i++)
		{
			PlantElement plantElement = new PlantElement();
			PlantElementData plantElementSource = uiPlantsData.plants[i];
			plantElement.Id = plantElementSource.id;
			plantElement.ElementName = plantElementSource.elementName;

			plantElement.SpriteName = plantElementSource.spriteName;
			plantElement.pourCount = plantElementSource.pourCount;
			plantElement.pourStep = plantElementSource.pourStep;

			// Production takes the watering interval from the data; any other environment uses the
			// fixed value 20.
			if(ResourceManager.GetGeneralSettings().environment == GeneralSettings.Environment.Production)
			{
				plantElement.timeBetweenPour = plantElementSource.timeBetweenWatering;
			}
			else
			{
				plantElement.timeBetweenPour = 20;
			}

			plantElement.rewardCount = plantElementSource.reward;
			plantElement.questToStartId = plantElementSource.questToStartId;

			if (!_plantElements.ContainsKey(plantElement.Id))
			{
				_plantElements.Add(plantElement.Id, plantElement);
			}
		}
	}
	#endregion

	/// <summary>
	/// Copies saved state onto the loaded catalog entries. Saved ids with no loaded entry are
	/// ignored, so the Read methods must run first.
	/// </summary>
	public void ApplyProgress()
	{	
		MagicBoxBlock magicBoxBlock = StorageController.Instance.SavesData.MagicBoxBlock;
		
		foreach (CharacterSkinSaveItem csi in magicBoxBlock.CharacterSkins)
		{
			if (_characterSkins.ContainsKey(csi.Id))
			{
				_characterSkins[csi.Id].Available = csi.IsAvailable;
				_characterSkins[csi.Id].Unlocked = csi.Unlocked;

				// The skin with id Alice0 is forced available and unlocked whatever the save
				// holds.
				if ("Alice0".Equals(csi.Id))
				{
					_characterSkins[csi.Id].Available = true;
					_characterSkins[csi.Id].Unlocked = true;
				}
			}
		}
		
		foreach (CharacterSkinSaveItem csi in magicBoxBlock.PetSkins)
		{
			if (_petSkins.ContainsKey(csi.Id))
			{
				_petSkins[csi.Id].Available = csi.IsAvailable;
				_petSkins[csi.Id].Unlocked = csi.Unlocked;
			}
		}
		
		foreach (PetAnimalSaveItem pit in magicBoxBlock.PetAnimals)
		{
			if (_petAnimals.ContainsKey(pit.Id))
			{
				_petAnimals[pit.Id].Unlocked = pit.Unlocked;
				_petAnimals[pit.Id].CurrentEatingCount = pit.CurrentEatingCount;
				_petAnimals[pit.Id].LastEatTime = pit.LastEatTime;
				// Called only after the saved fields are set, so it works from the restored
				// Unlocked value.
				_petAnimals[pit.Id].ChangeLockedObjectStatus();
				
				// An unlocked pet gets a character created only when the storage cache has none
				// under its id, so a pet already in the cache is not created again.
				bool isPetInProgress = StorageController.Instance.IsCharacterInCacheByName(pit.Id);
				if (pit.Unlocked && !isPetInProgress)
				{
					CreateCharacter(pit.Id);
				}
			}
		}
		
		foreach (MyShopSaveItem mis in magicBoxBlock.MyShop)
		{
			if (_shopElements.ContainsKey(mis.Id))
			{
				_shopElements[mis.Id].Unlocked = mis.Unlocked;
				_shopElements[mis.Id].AvailableInMyShop = mis.AvailableInMyShop;
				_shopElements[mis.Id].ChangeLockedObjectStatus();
			}
		}
		
		foreach (MyGardenSaveItem mig in magicBoxBlock.MyGarden)
		{
			if (_plantElements.ContainsKey(mig.Id))
			{
				_plantElements[mig.Id].Unlocked = mig.Unlocked;
				_plantElements[mig.Id].Available = mig.IsAvailable;
				_plantElements[mig.Id].currentPourCount = mig.CurrentPourCount;
				_plantElements[mig.Id].currentSeedLevel = mig.CurrentSeedLevel;
				_plantElements[mig.Id].lastPourTime = mig.LastPourTime;
				_plantElements[mig.Id].currentRewardCount = mig.CurrentRewardCount;
				_plantElements[mig.Id].ChangeLockedObjectStatus(); 
			}
		}
		
		// Sent once after all five collections are restored, so open windows update from complete
		// state.
		UIMainController.Instance.NotifyActiveWindows(new UIEventsArgs {eventType = UIEventType.MagicBoxUpdated});
	}
	
	/// <summary>
	/// Does nothing for an id with no loaded pet.
	/// </summary>
	private void CreateCharacter(string id)
	{
		PetAnimal animal = GetPetAnimalByName(id);
		if (animal != null)
		{
			GameController.Instance.MyPets.UnlockPetAndCreateCharacter(animal, false);
		}
	}

	/// <summary>
	/// Shows the button once the player has anything beyond the Alice0 skin, which ApplyProgress
	/// always unlocks. That means any other unlocked skin, any unlocked pet, or an active
	/// plantation, checked in that order with an early return.
	/// </summary>
	public bool IsShowMagixBoxButton()
	{
		foreach (KeyValuePair<string, CharacterSkin> entry in _characterSkins)
		{
			if ("Alice0".Equals(entry.Key))
			{
				continue;
			}
			
			if (entry.Value.Unlocked)
			{
				return true;
			}
		}
		
		foreach (KeyValuePair<string, PetAnimal> entry in _petAnimals)
		{
			if (entry.Value.Unlocked)
			{
				return true;
			}
		}
		
		if (GameController.Instance.Plantation.CheckIfOnePlantationActive())
		{
			return true;
		}
		return false;
	}
}
