/*
 * Save record for one shop element: id plus unlocked, available and available-in-my-shop flags,
 * under short serializer keys.
 */
using GameDevWare.Serialization;

[TypeSerializer(typeof(MyShopSaveItemSerializer))]
public class MyShopSaveItem
{
	[ExtendedDataMember("id")]
	public string Id { get; set; }

    [ExtendedDataMember("unlocked")]
    public bool Unlocked { get; set; }

    [ExtendedDataMember("isaval")]    
    public bool IsAvailable { get; set; }

	[ExtendedDataMember("avalinmyshop")]
	public bool AvailableInMyShop { get; set; }
}
