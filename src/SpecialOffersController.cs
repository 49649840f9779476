/*
 * Requests the offer list from the server on construction and keeps offers and segments in
 * dictionaries keyed by id. Until that response is parsed, most queries return null or do nothing.
 * Selection filters the offers available on a location, keeps those with the top `Priority` and
 * picks one at random. Offers open in the bank popup, either at once or queued as a garden-scene
 * game event, and each showing is recorded in `IAPHistory`. Timed offers are cached so
 * `UpdateTimedOffers` can detect expiry, refresh the garden notification and notify open windows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Scripts.Core;
using Assets.Scripts.Server;
using SimpleJSON;
using UnityEngine.SceneManagement;

public class SpecialOffersComparer : IComparer<SpecialOffer>
{
	public int Compare(SpecialOffer x, SpecialOffer y)
	{
		// Arguments are swapped to sort by descending priority, so an offer with priority 9 comes
		// before one with 3.
		return y.Priority.CompareTo(x.Priority);
	}
}

public class SpecialOffersController
{
	public SpecialOffersController()
	{
		// The reply arrives through `OnGotSpecialOffers`; `_specialOffers` remains null until it
		// has been parsed.
		MonoSingleton<Assets.Scripts.Server.Server>.Instance.GetSpecialOffers(OnGotSpecialOffers);
	}

	public bool IsOffersReceived()
	{
		return _specialOffers != null;
	}

	public SpecialOffer GetByKey(string key)
	{
		// Throws `KeyNotFoundException` for an unknown id, and fails before offers have arrived.
		return _specialOffers[key];
	}

	public OfferSegment GetSegmentById(string id)
	{
		return _segments.ContainsKey(id) ? _segments[id] : null;
	}

	public void UpdateSpecialOfferNotificationOnDefaultLocation()
	{
		// When no offer or notification is shown, any sale notification already on the game window
		// is hidden.
		bool itemIsShown = TryShowRandomSpecialOfferOnLocation();

		if(!itemIsShown)
		{
			UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
			if (gameWindow != null)
			{
				gameWindow.notificationsPanel.saleNotificationContainer.HideNotification();
			}
		}
	}

	public void ShowRandomSpecialOffer(SpecialOfferLocation location, SourceParameters sourceParams)
	{
		if (_specialOffers == null)
			return;

		SpecialOffer offer = GetOfferWithHighestPriority(location);
		if (offer != null)
		{
			ShowSpecialOffer(offer, sourceParams);
		}
	}
	
	public void ShowSpecialOffer(SpecialOffer offer, SourceParameters sourceParams, bool immediately = true)
	{
		if (immediately)
		{
			UIBankPopup window = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
			// If the BankPopup window is not found, nothing opens and no view is recorded.
			if (window != null)
			{
				window.OpenWindowFocusedOnOffer(offer);
				window.SetSource(sourceParams);
				MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.IAPHistory.AddOfferView(offer);
			}
		}
		else
		{
			// The deferred path does the same work inside a queued event carrying the offer id, so
			// the view is recorded only when the popup actually opens.
			MonoSingleton<GameController>.Instance.GardenSceneGameEventsQueue.Enqueue(
				new ShowPopupGameEvent<UIBankPopup>("BankPopup", (w) =>
				{
					w.OpenWindowFocusedOnOffer(offer);
					w.SetSource(sourceParams);
					MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.IAPHistory.AddOfferView(offer);
				}, GameEventsPriority.Normal, offer.Id));
		}
	}
	
	public StoreSpecialOffer GetStoreSpecialOfferByLocation(SpecialOfferLocation location)
	{
		if (_specialOffers == null)
		{
			return null;
		}

		return GetOfferWithHighestPriority(location) as StoreSpecialOffer;
	}

	public SpecialOffer[] GetStoreSpecialOffersByLocation(SpecialOfferLocation location)
	{
		if (_specialOffers == null)
		{
			return null;
		}

		// The cast-then-null filter keeps only store offers, which are then sorted by descending
		// priority.
		SpecialOffer[] list = _specialOffers.Values
			.Where(x => x.IsAvailableOnLocation(location))
			.Select(x => x as StoreSpecialOffer)
			.Where(x => x != null)
			.ToArray();
		Array.Sort(list, _comparer);
		
		return list;
	}

	public StoreSpecialOffer GetBankSpecialOffer(string originalProductKey)
	{
		if (_specialOffers == null)
		{
			return null;
		}

		// Returns the first match in dictionary enumeration order, not the highest priority.
		return _specialOffers.Values.FirstOrDefault(x => IsSpecialOfferForBankPopup(x, originalProductKey)) as StoreSpecialOffer;
	}

	public IEnumerable<ISpecialOfferProduct> GetSpecialOffersProducts()
	{
		// Yields store offers themselves plus the store mini packs inside combined offers; other
		// offer types contribute nothing.
		if (_specialOffers == null) yield break;

		foreach (SpecialOffer specialOffer in _specialOffers.Values)
		{
			var storeSpecialOffer = specialOffer as StoreSpecialOffer;
			if (storeSpecialOffer != null)
			{
				yield return storeSpecialOffer;
			}

			var groupSpecialOffer = specialOffer as CombinedSpecialOffer;
			if (groupSpecialOffer != null)
			{
				foreach (SpecialOfferMiniPack specialOfferMiniPack in groupSpecialOffer.miniPacks)
				{
					var storeSpecialOfferMiniPack = specialOfferMiniPack as StoreSpecialOfferMiniPack;
					if (storeSpecialOfferMiniPack != null)
					{
						yield return storeSpecialOfferMiniPack;
					}
				}
			}
		}
	}

	public SpecialOfferSO GetSpecialOfferSO(SpecialOffer offer)
	{
		return MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<SpecialOfferSO>("uibundle", offer.AssetName, true);
	}

	public void ReportSpecialOfferWindowStateChange(bool isOpen)
	{
		// While an offer window is open, automatic showing on the garden is suppressed; closing it
		// immediately retries.
		_isOfferShownOnDefaultLocation = isOpen;
		if (!isOpen)
		{
			UpdateSpecialOfferNotificationOnDefaultLocation();
		}
	}
	
	public void UpdateTimedOffers()
	{
		if (_timedOffersArray != null)
		{
			bool needUpdateUi = false;
			for (int i = 0; i < _timedOffersArray.Length; i++)
			{
				// Each offer reports expiry once, so the garden notification refreshes per newly
				// expired offer while windows get a single notification per call.
				if (_timedOffersArray[i].CheckExpiredNow())
				{
					needUpdateUi = true;
					OnTimedOfferExpired(_timedOffersArray[i]);
				}
			}

			if (needUpdateUi)
			{
				UIMainController.Instance.NotifyActiveWindows(_cachedUIEventAtgs);
			}
		}
	}

	private void AddOffersByJson(string jsonString)
	{
		// Both dictionaries are replaced before parsing. A duplicate id makes `Add` throw;
		// `OnGotSpecialOffers` catches and logs it, leaving the entries added so far and skipping
		// the timed list rebuild.
		_specialOffers = new Dictionary<string, SpecialOffer>();
		_segments = new Dictionary<string, OfferSegment>();

		JSONClass data = JSONNode.Parse(jsonString)["data"] as JSONClass;

		JSONNode segments = data["segments"];
		for (int i = 0; i < segments.Count; i++)
		{
			OfferSegment segment = OfferSegment.CreateSegmentByJSON(segments[i]);
			_segments.Add(segment.Id, segment);
		}

		JSONNode list = data["list"];
		for (int i = 0; i < list.Count; i++)
		{
			var specialOffer = SpecialOffer.CreateSpecialOfferByJSON(list[i]);
			if (specialOffer != null)
				_specialOffers.Add(specialOffer.Id, specialOffer);
		}
		
		CreateTimedOffersList();

		GenerateScript();
	}

	private void GenerateScript()
	{
		StringBuilder sb = new StringBuilder();
	}

	private void OnGotSpecialOffers(bool success, string resp)
	{
		if (success)
		{
			if(ResourceManager.GetGeneralSettings().DebugMode)
				UnityEngine.Debug.Log(resp);
			
			try
			{
				AddOffersByJson(resp);
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogError(e.Message);
			}
		}

		// Payment initialisation starts whether or not the request or parsing succeeded.
		MonoSingleton<IapController>.Instance.InitializePaymentSystem();
	}

	private bool IsSpecialOfferForBankPopup(SpecialOffer specialOffer, string originalProductKey)
	{
		var storeSpecialOffer = specialOffer as StoreSpecialOffer;
		if (storeSpecialOffer != null)
		{
			// A bank offer must replace the given product (matching `PreviousProductKey`) and be
			// available on the Bank location.
			return originalProductKey.Equals(storeSpecialOffer.PreviousProductKey) && storeSpecialOffer.IsAvailableOnLocation(SpecialOfferLocation.Bank);
		}

		return false;
	}

	private bool TryShowRandomSpecialOfferOnLocation()
	{
		if (_specialOffers == null)
		{
			return false;
		}

		// Automatic showing happens only in the scene named "GardenScene".
		if (!"GardenScene".Equals(SceneManager.GetActiveScene().name))
		{
			return false;
		}

		if (_isOfferShownOnDefaultLocation)
		{
			return false;
		}

		SpecialOfferLocation location = SpecialOfferLocation.GardenDefault;
		// First tries a top-priority offer the player has not viewed and queues its popup. Failing
		// that, it only shows the sale notification for any top-priority offer.
		SpecialOffer offer = GetOfferWithHighestPriority(location,
			(x) => !MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.IAPHistory.IsOfferViewed(x));
		if (offer != null)
		{
			ShowSpecialOffer(offer, new SourceParameters() { sourceTypeId = "Default", sourceId = "SpecialOfferAuto" }, false);

			return true;
		}

		offer = GetOfferWithHighestPriority(location);
		if (offer != null)
		{
			SpecialOfferSO soSO = GetSpecialOfferSO(offer);
			soSO.ShowNotificationItem(offer);
			return true;
		}
		
		return false;
	}
	 
	private SpecialOffer GetOfferWithHighestPriority(SpecialOfferLocation location, Func<SpecialOffer, bool> predicate = null)
	{
		SpecialOffer[] offers = GetOffersWithHighestPriority(location);

		if (offers.Length == 0) return null;
		
		// The predicate runs after the top-priority cut, so if every top offer was viewed this
		// returns null even when a lower-priority unviewed offer exists.
		if(predicate != null)
			offers = offers.Where(predicate).ToArray();
		
		// Unity's integer `Random.Range` excludes its upper bound, so every index in the array can
		// be chosen.
		return offers.Length > 0 ? offers[UnityEngine.Random.Range(0, offers.Length)] : null;
	}

	private SpecialOffer[] GetOffersWithHighestPriority(SpecialOfferLocation location)
	{
		// Assumes `_specialOffers` is set; each caller checks for null first.
		SpecialOffer[] offers = _specialOffers.Values
			.Where(x => x.IsAvailableOnLocation(location))
			.ToArray();

		if (offers.Length > 0)
		{
			int maxPriority = offers.Max(x => x.Priority);
			// With priorities 3, 7 and 7, the two offers with 7 remain.
			offers = offers.Where(x => x.Priority == maxPriority).ToArray();
		}
		
		return offers;
	}

	private void CreateTimedOffersList()
	{
		if(_specialOffers == null)
			return;
		// Built once per parse; offers without an `EndTime` are left out.
		_timedOffersArray = _specialOffers.Values.Where(x => x.IsTimedOffer()).ToArray();
	}

	private void OnTimedOfferExpired(SpecialOffer so)
	{
		UpdateSpecialOfferNotificationOnDefaultLocation();
		UnityEngine.Debug.Log("OFFER EXPIRED " + so.Id);
	}

	/// <summary>
	/// One args instance is reused for every expiry notification.
	/// </summary>
	private UIEventsArgs _cachedUIEventAtgs = new UIEventsArgs() {eventType = UIEventType.OffersExpired};
	private bool _isOfferShownOnDefaultLocation;
	private IComparer<SpecialOffer> _comparer = new SpecialOffersComparer();
	private SpecialOffer[] _timedOffersArray;
	private Dictionary<string, SpecialOffer> _specialOffers;
	private Dictionary<string, OfferSegment> _segments;
}
