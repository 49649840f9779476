using System.Collections.Generic;
using System.Linq;
using SimpleJSON;

/// <summary>
/// A real-money special offer aimed at player segments: its "segments" array names the segments
/// (by id, or as objects with an "id") that the offer is for, and it is shown only while the
/// player falls in one of them (see OfferSegment).
/// </summary>
public class AdvancedStoreSpecialOffer : StoreSpecialOffer
{
	private readonly List<string> _segmentIds = new List<string>();

	protected override void InitByJSON(JSONNode json)
	{
		base.InitByJSON(json);

		JSONNode segments = json["segments"];
		for (int i = 0; i < segments.Count; i++)
		{
			JSONNode segment = segments[i];
			string id = segment.AsObject != null ? (string)segment["id"] : segment.Value;
			if (!string.IsNullOrEmpty(id))
			{
				_segmentIds.Add(id);
			}
		}
	}

	public override bool IsAvailableOnLocation(SpecialOfferLocation location)
	{
		if (!base.IsAvailableOnLocation(location))
		{
			return false;
		}

		SpecialOffersController controller = MonoSingleton<GameController>.Instance.SpecialOffers;
		return _segmentIds.Any(id =>
		{
			OfferSegment segment = controller.GetSegmentById(id);
			return segment != null && segment.IsActive();
		});
	}
}
