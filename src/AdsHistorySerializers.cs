/*
 * Counts ad views per ad location within a time window that starts when the location's entry is
 * created. AdsHistory keeps one AdsHistoryItem per location in a dictionary; GetDayViews and
 * GetTimeLeft remove an item once its window has passed, so the next AddView opens a new window
 * with a count of 1. For serialization the dictionary is mirrored into a list, so call OnSerialize
 * before writing and OnDeserialize after reading.
 */
using GameDevWare.Serialization;

[TypeSerializer(typeof(AdsHistoryItemSerializer))]
public class AdsHistoryItem
{
	[ExtendedDataMember("id", typeof(int))]
	public AdLocation Location { get; private set; }

	[ExtendedDataMember("dst")]
	public int DayStartTime { get; private set; }

	[ExtendedDataMember("dv")]
	public int DayViews { get; private set; }

	public AdsHistoryItem()
	{

	}

	public AdsHistoryItem(AdLocation location, int dayStartTime, int dayViews)
	{
		Location = location;
		DayStartTime = dayStartTime;
		DayViews = dayViews;
	}

	public void AddView()
	{
		DayViews++;
	}

	public bool IsExpired(int minutes)
	{
		// A window length of zero or less falls back to 24*60 minutes; e.g. start 1000 with
		// minutes 30 expires once the current time passes 1000+1800 = 2800.
		return DateTimeUtils.GetCurrentTime() > DayStartTime + (minutes <= 0 ? (24*60) : minutes)*60;
	}

	public int GetTimeLeft(int minutes)
	{
		return DayStartTime + (minutes <= 0 ? (24*60) : minutes)*60 - DateTimeUtils.GetCurrentTime();
	}
}

[TypeSerializer(typeof(AdsHistorySerializer))]
public class AdsHistory
{
	[ExtendedDataMember("items")]
	private System.Collections.Generic.List<AdsHistoryItem> ItemsSerializationContainer { get; set; }
	private System.Collections.Generic.Dictionary<AdLocation, AdsHistoryItem> _items = new System.Collections.Generic.Dictionary<AdLocation, AdsHistoryItem>();

	public AdsHistory()
	{
		
	}

	public System.Collections.Generic.IEnumerable<AdsHistoryItem> GetItems()
	{
		return _items.Values;
	}

	public void WriteAdsItem(int locationId , int daysStartTime, int daysViews)
	{
		var adLocation = (AdLocation)locationId;
		// An existing entry is kept unchanged; only an unknown location is added.
		if (!_items.ContainsKey(adLocation))
		{
			_items.Add(adLocation, new AdsHistoryItem(adLocation, daysStartTime, daysViews));
		}
	}

	public void AddView(AdLocation location)
	{
		AdsHistoryItem item;
		if (_items.TryGetValue(location, out item))
		{
			// Expiry is not checked here; only GetDayViews and GetTimeLeft remove an expired item.
			item.AddView();
		}
		else
		{
			_items.Add(location, new AdsHistoryItem(location, DateTimeUtils.GetCurrentTime(), 1));
		}
	}

	public int GetDayViews(AdLocation location, int minutes)
	{
		AdsHistoryItem item;
		if (_items.TryGetValue(location, out item))
		{
			if (item.IsExpired(minutes))
			{
				_items.Remove(location);
				return 0;
			}
			return item.DayViews;
		}
		return 0;
	}

	public int GetTimeLeft(AdLocation location, int minutes)
	{
		AdsHistoryItem item;
		if (_items.TryGetValue(location, out item))
		{
			if (item.IsExpired(minutes))
			{
				_items.Remove(location);
				return 0;
			}
			return item.GetTimeLeft(minutes);
		}
		return 0;
	}

	public void OnDeserialize()
	{
		if (ItemsSerializationContainer == null)
		{
			return;
		}
		foreach (var item in ItemsSerializationContainer)
		{
			// Items are added to whatever the dictionary already holds; a location repeated in the
			// list makes Dictionary.Add throw.
			_items.Add(item.Location, item);
		}
	}

	public void OnSerialize()
	{
		if (ItemsSerializationContainer == null)
		{
			ItemsSerializationContainer = new System.Collections.Generic.List<AdsHistoryItem>();
		}
		ItemsSerializationContainer.Clear();
		ItemsSerializationContainer.AddRange(_items.Values);
	}
}
