/*
 * Save record for one pet animal: id, a progress count, unlock flag, eating count and last eat
 * time. Unlocked is stored under the key isaval.
 */
using GameDevWare.Serialization;

[TypeSerializer(typeof(PetAnimalSaveItemSerializer))]
public class PetAnimalSaveItem
{
	[ExtendedDataMember("id")]
	public string Id { get; set; }

	[ExtendedDataMember("curm3unlcount")]
	public int CurrentProgressCount { get; set; }

	[ExtendedDataMember("isaval")]    
    public bool Unlocked { get; set; }

	[ExtendedDataMember("currenteatingcount")]
	public int CurrentEatingCount { get; set; }

	[ExtendedDataMember("lasteattime")]
	public int LastEatTime { get; set; }
}
