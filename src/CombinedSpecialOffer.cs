using System.Collections.Generic;
using System.Linq;
using SimpleJSON;

/// <summary>
/// A special offer of "group" type: a set of mini packs shown together, each bought on its own
/// (UISpecialOfferElement uses the mini pack). The mini packs come from the offer's "miniPacks"
/// array and share the offer's version.
/// </summary>
public class CombinedSpecialOffer : SpecialOffer
{
	public SpecialOfferMiniPack[] miniPacks;

	protected override void InitByJSON(JSONNode json)
	{
		base.InitByJSON(json);

		var packs = new List<SpecialOfferMiniPack>();
		JSONNode packsJson = json["miniPacks"];
		for (int i = 0; i < packsJson.Count; i++)
		{
			SpecialOfferMiniPack pack = SpecialOfferMiniPack.CreateSpecialOfferByJSON(packsJson[i], OfferVersion);
			if (pack != null)
			{
				packs.Add(pack);
			}
		}

		miniPacks = packs.ToArray();
	}

	/// <summary>The mini packs are bought one by one; the group itself sells nothing.</summary>
	public override void Use()
	{
	}

	/// <summary>Shown only while at least one of its mini packs can still be bought.</summary>
	public override bool IsAvailableOnLocation(SpecialOfferLocation location)
	{
		return base.IsAvailableOnLocation(location) && miniPacks.Any(x => x.IsInitialized() && !x.IsSoldOut());
	}
}
