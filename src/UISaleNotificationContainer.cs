/*
 * Shows one sale offer popup at a time, keyed by offer Id. Its element comes from a prefab chosen
 * through the offer's special offer data, and its asset references are loaded after it is
 * instantiated.
 */
using UnityEngine;


public class UISaleNotificationContainer: UIContainer<UISaleNotificationElement, SpecialOffer>
{
	public void ShowNotification(SpecialOffer origin)
	{
		// Showing a different offer clears any earlier one first, so at most one element exists.
		if (!Contains(origin))
		{
			Clear();
			Add(origin);
		}
		
		GetByOrigin(origin).gameObject.SetActive(true);
	}

	public void HideNotification()
	{
		Foreach(x => x.gameObject.SetActive(false));
	}

	protected override string GetKey(SpecialOffer origin)
	{
		return origin.Id;
	}

	protected override UISaleNotificationElement GetInstance(SpecialOffer origin)
	{
		var so = MonoSingleton<GameController>.Instance.SpecialOffers.GetSpecialOfferSO(origin);
		UISaleNotificationElement prefab = so.GetNotificationElementPrefab();

		var instance =
			Instantiate(prefab.gameObject)
			.GetComponent<UISaleNotificationElement>();
		AssetReferenceUtils.LoadAssets(instance.gameObject);
		return instance;
	}
}
