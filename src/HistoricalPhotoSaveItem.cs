/*
 * Saves a photo id, its fragments, and Frags, a bit mask built from them.
 */
using System.Collections.Generic;
using GameDevWare.Serialization;

[TypeSerializer(typeof(HistoricalPhotoSaveItemSerializer))]
public class HistoricalPhotoSaveItem
{
	[ExtendedDataMember("id")]
	public string Id { get; set; }

    [ExtendedDataMember("fragments")]
	public List<HistoricalFragmentSaveItem> Fragments { get; set; }

    [ExtendedDataMember("frags")]
	public long Frags { get; set; }

	public void RecalculateFrags()
	{
		if(Fragments!=null && Frags==0)
		{
			foreach(HistoricalFragmentSaveItem item in Fragments)
			{
				// Id n sets bit n-1, so ids 1 and 3 give 5.
				Frags |= 1L<<(item.id-1);
			}
		}
	}
}
