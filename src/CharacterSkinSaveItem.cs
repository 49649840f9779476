/*
 * Skin save record with id, availability and unlock flags, used for both character and pet skins.
 */
using GameDevWare.Serialization;

[TypeSerializer(typeof(CharacterSkinSaveItemSerialzer))]
public class CharacterSkinSaveItem
{
	[ExtendedDataMember("id")]
	public string Id { get; set; }

	[ExtendedDataMember("isaval")]
	public bool IsAvailable { get; set; }

    [ExtendedDataMember("unlocked")]
    public bool Unlocked { get; set; }
}
