/*
 * Owns every roulette built from the roulette settings and runs spins against the saved spin
 * counts. OnGameReset triggers Init, which rebuilds the roulettes and notifies open windows. A
 * spin first consumes a spin in the save and then draws a sector, trying the debug cheat filter
 * first with a plain draw as fallback. It then grants that sector's rewards and reports analytics.
 * Gift spins are granted while the used count is below the roulette's GiftSpins and are stored as
 * free spins. The popup helpers queue a roulette window on the garden scene's event queue.
 */
using System.Collections.Generic;
using Assets.Scripts.Core;

// ReSharper disable once CheckNamespace
public class RouletteController : IGameUnit
{
	private Dictionary<string, Roulette> _roulettes = new Dictionary<string, Roulette>();
	private RouletteCheat _cheat = new RouletteCheat();
	/// <summary>
	/// A single event object reused for every roulette update notification.
	/// </summary>
	private UIEventsArgs _cachedEventArgs = new UIEventsArgs()
	{
		eventType = UIEventType.RouletteUpdated,
	};
	
	public RouletteController()
	{

	}

	/// <summary>
	/// Dictionary.Add throws if two settings entries share an id. The notification is skipped when
	/// no UI controller exists yet.
	/// </summary>
	private void Init()
	{
		RouletteSettingsAsset rsa = ResourceManager.GetRouletteSettings();
		List<RouletteSettings> list = rsa.list;

		_roulettes.Clear();

		foreach(RouletteSettings rs in list)
		{
			Roulette roulette = new Roulette(rs);
			_roulettes.Add(roulette.Id, roulette);
		}

		if(UIMainController.HasInstance())
		{
			UIMainController.Instance.NotifyActiveWindows(_cachedEventArgs);
		}
	}

	public Roulette GetRouletteById(string id)
	{
		// Throws KeyNotFoundException for an unknown id; ShowRouletteWindow(string) checks first
		// instead.
		return _roulettes[id];
	}
	
	public IEnumerable<Roulette> GetRoulettes()
	{
		return _roulettes.Values;
	}

	/// <summary>
	/// Turns an available gift into a stored free spin and reports whether that happened.
	/// </summary>
	public bool GetGiftSpin(Roulette roulette)
	{
		bool available = IsGiftAvailable(roulette);
		if(available)
		{
			AddFreeSpin(roulette.Id);
		}

		return available;
	}

	/// <summary>
	/// if true - spinning is gift (without decrease in roulette's counter)
	/// </summary>
	public bool IsGiftAvailable(Roulette roulette)
	{
		// With GiftSpins 2, counts of 0 and 1 qualify and 2 does not. A pending free spin blocks
		// another gift, so the two do not stack.
		return !IsFreeSpin(roulette) && StorageController.Instance.SavesData.Roulette.SpinsUsed(roulette.Id) < roulette.GiftSpins;
	}

	public void AddFreeSpin(string rouletteId)
	{
		StorageController.Instance.SavesData.Roulette.AddFreeSpin(rouletteId);
	}

	/// <summary>
	/// if true - spinning is free (without increase in roulette's counter)
	/// </summary>
	public bool IsFreeSpin(Roulette roulette)
	{
		return StorageController.Instance.SavesData.Roulette.IsFreeSpin(roulette.Id);
	}

	public bool Spin(Roulette roulette, out RouletteSector sector)
	{
		sector = null;

		// Nothing is drawn or granted when the save refuses the spin. The return value reports
		// only that refusal, not whether a sector was found.
		bool b = StorageController.Instance.SavesData.Roulette.UseSpin(roulette.Id);

		if(b)
		{
			if(_cheat.IsEnabled())
			{
				// The cheat spin returns null when no sector passes the filter, and the plain draw
				// below then takes over.
				sector = roulette.Spin(StorageController.Instance.SavesData, _cheat);
			}

			if(sector == null)
			{
				sector = roulette.Spin(StorageController.Instance.SavesData, null);
			}

			if(sector != null)
			{
				sector.GetRewardList().ReceiveAllRewards(false);
				if(AnalyticsController.HasInstance)
				{
					// Read after UseSpin, so the count includes this spin.
					int totalUses = StorageController.Instance.SavesData.Roulette.SpinsUsed(roulette.Id);
					AnalyticsController.Instance.OnPlayRoulette(roulette, sector, totalUses);

					AnalyticsController.Instance.TrackCoinsEarned(sector.GetRewardList(), roulette.Id, "Roulette");
				}
			}
		}

		return b;
	}

	public void SetCheatCode(string cheatCode)
	{
		_cheat.SetCheatCode(cheatCode);
	}

	public bool IsRouletteEnabled()
	{
		RouletteSettingsAsset settings = ResourceManager.GetRouletteSettings();
		return settings.minMatch3Level <= GameController.Instance.GetMatch3Level();
	}

	public void ShowRouletteWindow()
	{
		// Queues one popup for each roulette holding a free spin. The foreach variable is fresh on
		// each iteration in C# 5 and later, so each callback opens its own roulette.
		foreach(Roulette roulette in _roulettes.Values)
		{
			if(IsFreeSpin(roulette))
			{
				GameController.Instance.GardenSceneGameEventsQueue.Enqueue(new ShowPopupGameEvent<UIRouletteWindow>(
					                                                           "Roulette",
					                                                           w => {
						w.OpenWindow();
						w.SetData(roulette, false);
					                                                           },
					                                                           GameEventsPriority.High, roulette.Id));
			}
		}
	}
	
	public void ShowRouletteWindow(string rouletteId)
	{
		// Unknown ids are ignored without notice.
		if (!_roulettes.ContainsKey(rouletteId))
			return;

		var roulette = _roulettes[rouletteId];
		{
			GameController.Instance.GardenSceneGameEventsQueue.Enqueue(new ShowPopupGameEvent<UIRouletteWindow>(
				                                                           "Roulette",
				                                                           w => {
					                                                           w.OpenWindow();
					                                                           w.SetData(roulette, false);
				                                                           },
				                                                           GameEventsPriority.High, roulette.Id));
		}
	}

	public void OnGameReset()
	{
		Init();
	}
	
	public void OnGameStart()
	{
	}

	public void OnLevelChanged(string levelName)
	{
	}
}
