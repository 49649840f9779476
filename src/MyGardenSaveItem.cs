/*
 * Save record for one garden plant: id, unlock and availability flags, pour count, seed level,
 * reward count and last pour time as an int, filled by MagicBoxBlock.UpdateMyGarden.
 */
using GameDevWare.Serialization;

[TypeSerializer(typeof(MyGardenSaveItemSerializer))]
public class MyGardenSaveItem
{
    [ExtendedDataMember("id")]
    public string Id { get; set; }

    [ExtendedDataMember("unlocked")]
    public bool Unlocked { get; set; }

    [ExtendedDataMember("isaval")]    
    public bool IsAvailable { get; set; }

    [ExtendedDataMember("cpc")]    
    public int CurrentPourCount { get; set; }

    [ExtendedDataMember("csl")]
	public int CurrentSeedLevel { get; set; }

	[ExtendedDataMember("lpt")]
	public int LastPourTime { get; set; }

	[ExtendedDataMember("crc")]
	public int CurrentRewardCount { get; set; }
}
