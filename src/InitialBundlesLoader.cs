/*
 * Drives the startup load of a fixed set of bundles, plus a font bundle for the current language,
 * through one task per bundle. Tasks advance one at a time: the first unfinished task runs, and if
 * it does not finish at once, the next OnAssetBundleLoad event from AssetBundlesLoader runs the
 * check again. When all tasks are done, their post actions run, the handler is removed and the
 * callback gets true. LoadInitialBundles must be called first, since it creates the task
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InitialBundlesLoader
{
    public bool IsBundlesLoaded { get; private set; }

    private bool _bundlesLoading;
    private Action<bool> _assetsLoadCallback;
    private Dictionary<string, BaseBundleAssetTask> _tasksDict;

    public void LoadInitialBundles(Action assetsStartLoadCallback, Action<bool> assetsLoadCallback)
    {
        // A repeated call during loading is ignored. After completion the flag is false again, so
        // a new call builds the tasks again.
        if (_bundlesLoading) return;
        if (!AssetBundlesLoader.HasInstance)
        {
            AssetBundlesLoader.CreateInstance(true);
        }
        AssetBundlesLoader.Instance.OnAssetBundleLoad += OnAssetBundleLoad;

        _bundlesLoading = true;
        _assetsLoadCallback = assetsLoadCallback;
        CreateTasks();
        // The start callback runs only when at least one task reports that it needs the loading
        // screen.
        if (_tasksDict.Values.Any(x => x.IsLoadingScreenRequeired()))
        {
            assetsStartLoadCallback();
        }
        CheckForAnyCache();
        CheckAllBundlesLoaded();
    }

    public float GetProgressValue()
    {
        int bundleNum = 0;
        float progress = 0f;
        foreach (var taskKey in _tasksDict.Values)
        {
            bundleNum++;
            progress += AssetBundlesLoader.Instance.GeBundleLoadingProgress(taskKey.BundleName);
        }

        // After completion the dictionary is cleared, so progress reads 1. Example: tasks at 1,
        // 0.5 and 0 give 1.5 / 3 = 0.5.
        if (bundleNum <= 0)
        {
            return 1;
        }

        return progress / bundleNum;
    }

    private void CreateTasks()
    {
        _tasksDict = new Dictionary<string, BaseBundleAssetTask>();

        _tasksDict.Add("commonresources", 
            new LoadInitialBundleTask("commonresources"));
        _tasksDict.Add("settings",
            new LoadSettingsBundleTask("settings"));
        _tasksDict.Add("uibundle",
            new LoadInitialBundleTask("uibundle"));
        _tasksDict.Add("location_all",
            new LoadInitialBundleTask("location_all"));
        _tasksDict.Add("audioresources",
            new LoadInitialBundleTask("audioresources"));

        FontTexturesLoader fontLoader = ResourceManager.GetFontTextureLoader();
        string bundleName = fontLoader.GetBundleNameByLanguageCode(Language.CurrentLanguage());
        // The font bundle uses the settings task type and is skipped when the language has no font
        // bundle.
        if (bundleName!=null)
        {
            _tasksDict.Add(bundleName,new LoadSettingsBundleTask(bundleName));
        }
    }

    private void CheckAllBundlesLoaded()
    {
        if (!_bundlesLoading) return;

        // Runs the first unfinished task. If it finishes at once, the check moves straight to the
        // next one; otherwise it returns and a later OnAssetBundleLoad resumes it.
        var task = _tasksDict.Values.FirstOrDefault(x => !x.IsCompleted);
        if (task != null)
        {
            task.Do();
            if (task.IsCompleted)
            {
                CheckAllBundlesLoaded();
            }
            return;
        }

        bool hasUncompletedTasks = _tasksDict.Values.Any(x => !x.IsCompleted);

        if (!hasUncompletedTasks)
        {
            //do postActions
            foreach (var taskToCompleted in _tasksDict.Values)
            {
                taskToCompleted.DoPostAction();
            }

            _tasksDict.Clear();
            _bundlesLoading = false;
            AssetBundlesLoader.Instance.OnAssetBundleLoad -= OnAssetBundleLoad;
            IsBundlesLoaded = true;
            _assetsLoadCallback(true);
        }
    }

    private void CheckForAnyCache()
    {
        if (AssetBundlesLoader.Instance.IsBundlesCacheEmpty())
        {
            // Unity's whole cache is cleared only when no bundle is in memory and no task's bundle
            // is cached locally.
            if (!_tasksDict.Values.Any(x => x.IsBundleCached()))
            {
                bool clearResult = Caching.ClearCache();
                Debug.LogWarning("CLEAN CACHE RESULT = " + clearResult);
            }
        }
    }

    private void DoTasks()
    {
        foreach (var task in _tasksDict.Values)
        {
            task.Do();
        }

        CheckAllBundlesLoaded();
    }

    private void OnAssetBundleLoad(string bundleName)
    {
        // Events for bundles outside the task list still trigger the check, which runs the first
        // unfinished task again.
        if (_tasksDict.ContainsKey(bundleName) && !_tasksDict[bundleName].IsCompleted)
        {
            _tasksDict[bundleName].Do();
        }

        CheckAllBundlesLoaded();
    }
}
