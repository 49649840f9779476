/*
 * Coordinates the bundle tasks needed when a scene with a "Locations" object is entered.
 * LoadAssetsToScene subscribes to bundle load events, builds one task per bundle and calls the
 * start callback if any task needs a loading screen. It then runs the first incomplete task, and
 * each load event re-runs its task and moves on to the next one. Once every task reports complete,
 * it runs all post actions, keeps the tasks for UnloadAssetsFromScene, unsubscribes, invokes the
 * callback with true and re-enables screen sleep. The current chapter's location index decides
 * whether a bundle loads, preloads or unloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts.Quests;
using UnityEngine;

public class LocationBundlesController
{
	private bool _bundlesLoading;

	private Action<bool> _assetsLoadCallback;

	private Dictionary<string, BaseBundleAssetTask> _tasksDict;

	private static readonly Regex _locBundleDefault = new Regex("loc([\\d]*)def");

	private static readonly Regex _locBundleRepaired = new Regex("loc([\\d]*)rep");

	/// <summary>
	/// Selects server bundles such as "location_5" for index-based task creation.
	/// </summary>
	private static readonly Regex _locIndexBundle = new Regex("location_([\\d]+)");

	/// <summary>
	/// With index 2 this becomes "_(2)([^\d]|$)", which matches "location_2" and "location_2_a" but
	/// not "location_21".
	/// </summary>
	private static readonly string _locIndexPatternString = "_({0})([^\\d]|$)";

	private Regex _locCurrentIndex;

	private Regex _locNextIndex;

	/// <summary>
	/// Set only when a load finishes, so UnloadAssetsFromScene needs a completed load first.
	/// </summary>
	private BaseBundleAssetTask[] _currentLoadedBundles;

	private List<string> _loadedBundlesByLocationIndex = new List<string>();

	public void LoadAssetsToScene(Action assetsStartLoadCallback, Action<bool> assetsLoadCallback)
	{
		if (!MonoSingleton<AssetBundlesLoader>.HasInstance)
		{
			MonoSingleton<AssetBundlesLoader>.CreateInstance(true);
		}
		MonoSingleton<AssetBundlesLoader>.Instance.OnAssetBundleLoad += this.OnAssetBundleLoad;
		this._bundlesLoading = true;
		this._assetsLoadCallback = assetsLoadCallback;
		this.CreateTasks();
		// The start callback fires only if at least one task reports that it needs a loading
		// screen, that is, its bundle is not cached.
		if (this._tasksDict.Values.Any((BaseBundleAssetTask x) => x.IsLoadingScreenRequeired()))
		{
			assetsStartLoadCallback.Invoke();
		}
		// If every task can complete immediately, the whole load, including the completion
		// callback, finishes inside this call.
		this.CheckAllTasksCompleted();
		// Screen sleep stays disabled while loading and is re-enabled when all tasks finish.
		AppUtils.EnableScreenSleep(false);
	}

	public void UnloadAssetsFromScene()
	{
		// This unloads every task's bundle from the last load, including those handled by preload
		// and unload tasks.
		for (int i = 0; i < this._currentLoadedBundles.Length; i++)
		{
			MonoSingleton<AssetBundlesLoader>.Instance.UnloadAssetBundle(this._currentLoadedBundles[i].BundleName, true);
		}
	}

	public string GetProgressString()
	{
		int total = 0;
		int completed = 0;
		foreach (BaseBundleAssetTask baseBundleAssetTask in this._tasksDict.Values)
		{
			// Only LoadLocationAssetsTask entries count. After completion the dictionary is
			// cleared, so this then returns "0/0".
			if (baseBundleAssetTask is LoadLocationAssetsTask)
			{
				total++;
				if (baseBundleAssetTask.IsCompleted)
				{
					completed++;
				}
			}
		}
		return string.Format("{0}/{1}", completed, total);
	}

	public float GetProgressValue()
	{
		int count = 0;
		float progressSum = 0f;
		foreach (BaseBundleAssetTask baseBundleAssetTask in this._tasksDict.Values)
		{
			if (baseBundleAssetTask is LoadLocationAssetsTask)
			{
				count++;
				progressSum += MonoSingleton<AssetBundlesLoader>.Instance.GeBundleLoadingProgress(baseBundleAssetTask.BundleName);
			}
		}
		// For example, two tasks at 0.5 and 1 give 0.75. With no tasks, including after
		// completion, the result is 1.
		return (count <= 0) ? 1f : (progressSum / count);
	}

	public IEnumerable<string> GetLoadedBundlesByLocationIndex()
	{
		return this._loadedBundlesByLocationIndex;
	}

	private void CreateTasks()
	{
		this._tasksDict = new Dictionary<string, BaseBundleAssetTask>();
		this._loadedBundlesByLocationIndex.Clear();
		int currentLocationIndex = this.GetCurrentLocationIndex();
		// For example, with chapter location 2 the current pattern matches index 2 and the next
		// pattern matches index 3.
		this._locCurrentIndex = new Regex(string.Format(LocationBundlesController._locIndexPatternString, currentLocationIndex));
		this._locNextIndex = new Regex(string.Format(LocationBundlesController._locIndexPatternString, currentLocationIndex + 1));
		foreach (string serverBundleName in MonoSingleton<AssetBundlesLoader>.Instance.GetServerBundleNames())
		{
			// Only "location_N" server bundles get tasks here; other bundles get tasks through the
			// scene's parts and assets.
			if (LocationBundlesController._locIndexBundle.IsMatch(serverBundleName))
			{
				BaseBundleAssetTask task = this.CreateTaskByLocationIndex(serverBundleName);
				this._tasksDict.Add(serverBundleName, task);
				if (task is LoadLocationAssetsTask)
				{
					this._loadedBundlesByLocationIndex.Add(serverBundleName);
				}
			}
		}
		// This requires a GameObject named "Locations" carrying a LocationAssetsHolder.
		LocationAssetsHolder component = GameObject.Find("Locations").GetComponent<LocationAssetsHolder>();
		for (int j = 0; j < component.locationParts.Count; j++)
		{
			LocationAssetsHolder.LocationPart part = component.locationParts[j];
			this.AddLocationPartToTask(part);
		}
		// Passing true includes inactive children, so disabled placeholders are registered too.
		BaseLocationAsset[] componentsInChildren = GameObject.Find("Locations").GetComponentsInChildren<BaseLocationAsset>(true);
		foreach (BaseLocationAsset baseLocationAsset in componentsInChildren)
		{
			if (baseLocationAsset.NeedLoad())
			{
				this.AddLocationAssetToTask(baseLocationAsset);
			}
		}
		string key = MonoSingleton<AssetBundlesLoader>.Instance.AppendVariantName("dialogues");
		// Add throws if a bundle with this same key was already registered above.
		this._tasksDict.Add(key, new LoadInitialBundleTask(key));
	}

	private void AddLocationAssetToTask(BaseLocationAsset locationAsset)
	{
		string bundleName = locationAsset.bundleName;
		bundleName = MonoSingleton<AssetBundlesLoader>.Instance.AppendVariantName(bundleName);
		// Assets that share a bundle share one task, created on first use.
		if (!this._tasksDict.ContainsKey(bundleName))
		{
			this._tasksDict.Add(bundleName, this.CreateTask(bundleName));
		}
		this._tasksDict[bundleName].AddLocationAsset(locationAsset);
	}

	private void AddLocationPartToTask(LocationAssetsHolder.LocationPart part)
	{
		string bundleName = part.bundleName;
		bundleName = MonoSingleton<AssetBundlesLoader>.Instance.AppendVariantName(bundleName);
		if (!this._tasksDict.ContainsKey(bundleName))
		{
			this._tasksDict.Add(bundleName, this.CreateTask(bundleName));
		}
		// A task holds a single part, so a later part with the same bundle replaces the earlier
		// one.
		this._tasksDict[bundleName].SetLocationPart(part);
	}

	private void DoTasks()
	{
		foreach (BaseBundleAssetTask baseBundleAssetTask in this._tasksDict.Values)
		{
			baseBundleAssetTask.Do();
		}
		this.CheckAllTasksCompleted();
	}

	private void CheckAllTasksCompleted()
	{
		if (!this._bundlesLoading)
		{
			return;
		}
		// Tasks run one at a time, taking the first incomplete task in dictionary order.
		BaseBundleAssetTask baseBundleAssetTask = this._tasksDict.Values.FirstOrDefault((BaseBundleAssetTask x) => !x.IsCompleted);
		if (baseBundleAssetTask != null)
		{
			baseBundleAssetTask.Do();
			// Tasks that finish synchronously, such as cached, preload or unload tasks, chain
			// straight to the next. A task waiting on a load returns here and resumes through
			// OnAssetBundleLoad.
			if (baseBundleAssetTask.IsCompleted)
			{
				this.CheckAllTasksCompleted();
			}
			return;
		}
		if (!this._tasksDict.Values.Any((BaseBundleAssetTask x) => !x.IsCompleted))
		{
			foreach (BaseBundleAssetTask baseBundleAssetTask2 in this._tasksDict.Values)
			{
				baseBundleAssetTask2.DoPostAction();
			}
			// The tasks are copied before Clear so UnloadAssetsFromScene can still reach their
			// bundle names.
			this._currentLoadedBundles = this._tasksDict.Values.ToArray<BaseBundleAssetTask>();
			this._tasksDict.Clear();
			this._bundlesLoading = false;
			MonoSingleton<AssetBundlesLoader>.Instance.OnAssetBundleLoad -= this.OnAssetBundleLoad;
			this._assetsLoadCallback.Invoke(true);
			AppUtils.EnableScreenSleep(true);
		}
	}

	private void OnAssetBundleLoad(string bundleName)
	{
		// Events for bundles without an incomplete task only trigger the completion check.
		if (this._tasksDict.ContainsKey(bundleName) && !this._tasksDict[bundleName].IsCompleted)
		{
			this._tasksDict[bundleName].Do();
		}
		this.CheckAllTasksCompleted();
	}

	private BaseBundleAssetTask CreateTaskByLocationIndex(string bundleName)
	{
		// The current location takes precedence; next-location bundles preload, and every other
		// location bundle unloads.
		if (this._locCurrentIndex.IsMatch(bundleName))
		{
			return new LoadLocationAssetsTask(bundleName);
		}
		if (this._locNextIndex.IsMatch(bundleName))
		{
			return new PreloadLocationAssetTask(bundleName);
		}
		return new UnloadLocationAssetTask(bundleName);
	}

	private BaseBundleAssetTask CreateTask(string bundleName)
	{
		// For example, with current location 3: "loc2def" unloads, "loc3def" loads, "loc5rep"
		// unloads, "loc4rep" preloads, and "loc3rep" or any unmatched name loads.
		Match match = LocationBundlesController._locBundleDefault.Match(bundleName);
		if (match.Success)
		{
			int locationIndex = int.Parse(match.Groups[1].Value);
			if (locationIndex < this.GetCurrentLocationIndex())
			{
				return new UnloadLocationAssetTask(bundleName);
			}
		}
		Match match2 = LocationBundlesController._locBundleRepaired.Match(bundleName);
		if (match2.Success)
		{
			int repairedLocationIndex = int.Parse(match2.Groups[1].Value);
			if (repairedLocationIndex > this.GetCurrentLocationIndex() + 1)
			{
				return new UnloadLocationAssetTask(bundleName);
			}
			if (repairedLocationIndex == this.GetCurrentLocationIndex() + 1)
			{
				return new PreloadLocationAssetTask(bundleName);
			}
		}
		return new LoadLocationAssetsTask(bundleName);
	}

	private int GetCurrentLocationIndex()
	{
		// The current chapter is queried on each call rather than cached.
		Chapter currentChapter = MonoSingleton<QuestSystem>.Instance.GetCurrentChapter();
		return currentChapter.LocationIndex;
	}
}
