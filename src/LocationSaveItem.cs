/*
 * Save records for a location: its name, current skin, a list of skin entries that each wrap one
 * skin string, and a Building.State marked with IntExtDataMember under the key state.
 */
using System.Collections.Generic;
using GameDevWare.Serialization;

[TypeSerializer(typeof(LocationSkinSaveItemSerializer))]
public class LocationSkinSaveItem
{
	[ExtendedDataMember("skin")]
	public string skin;
}

[TypeSerializer(typeof(LocationSaveItemSerializer))]
public class LocationSaveItem
{
	[ExtendedDataMember("name")]
    public string Name { get; set; }

    [ExtendedDataMember("currentskin")]
    public string CurrentSkin { get; set; }

    [IntExtDataMember("state")]
    public Building.State State { get; set; }

    [ExtendedDataMember("Skins")]
    public List<LocationSkinSaveItem> Skins { get; set; }
}
