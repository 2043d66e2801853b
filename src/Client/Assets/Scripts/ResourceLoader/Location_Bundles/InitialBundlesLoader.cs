/*
 * Loads the startup bundle set (characters, common resources, settings, fonts, UI, audio and
 * others) through the AssetBundlesLoader singleton. It subscribes to bundle-loaded events, creates
 * one task per bundle, and shows loading only if some task needs it. It then runs every task and
 * finishes when none is incomplete. Finishing runs each post action, clears the tasks,
 * unsubscribes and calls the load callback with true. The settings bundle is the only one given a
 * LoadSettingsBundleTask.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Object = UnityEngine.Object;

public class InitialBundlesLoader
{
    private bool _bundlesLoading;
	private Dictionary<string, BaseBundleAssetTask> _tasksDict;
    private Action<bool> _assetsLoadCallback;

    // *** public *** //

	public void LoadInitialBundles(Action assetsStartLoadCallback, Action<bool> assetsLoadCallback){
        if (_bundlesLoading) return;

        if (!MonoSingleton<AssetBundlesLoader>.HasInstance)
			MonoSingleton<AssetBundlesLoader>.CreateInstance();
		MonoSingleton<AssetBundlesLoader>.Instance.OnAssetBundleLoad += OnAssetBundleLoad;

        _bundlesLoading = true;
        _assetsLoadCallback = assetsLoadCallback;
        CreateTasks();
		if (_tasksDict.Values.Any(x => x.IsLoadingScreenRequeired()))
			assetsStartLoadCallback();
        DoTasks();
    }

    /// <summary>
    /// Before the first load the dictionary is null and progress is 0. An empty dictionary, as
    /// after completion, yields 1 because count stays 0. Otherwise the result is the mean of the
    /// per-bundle progress values.
    /// </summary>
    public float GetProgressValue()
    {
        int count = 0;
        float progress = 0;

        if (_tasksDict == null)
            return 0;

		foreach (var task in _tasksDict.Values) {
			if (task == null)
				continue;

			++count;
			progress += MonoSingleton<AssetBundlesLoader>.Instance.GeBundleLoadingProgress(task.BundleName);
		}		
        return (count <= 0) ? 1 : progress / count;
    }

    // *** private *** //

	private void CreateTasks(){
		// The keys must equal the bundle names the loader reports in OnAssetBundleLoad, since that
		// is how events are routed to their tasks.
		_tasksDict = new Dictionary<string, BaseBundleAssetTask>();
		_tasksDict.Add("characters", new LoadInitialBundleTask("characters"));
		_tasksDict.Add("commonresources", new LoadInitialBundleTask("commonresources"));
		_tasksDict.Add("settings", new LoadSettingsBundleTask("settings"));

		_tasksDict.Add("blast_res", new LoadInitialBundleTask("blast_res"));

		_tasksDict.Add("settings_levels", new LoadInitialBundleTask("settings_levels"));		
		_tasksDict.Add("dialogues", new LoadInitialBundleTask("dialogues")); 
		_tasksDict.Add("fonts", new LoadInitialBundleTask("fonts")); 
		_tasksDict.Add("ui_anims", new LoadInitialBundleTask("ui_anims"));
        _tasksDict.Add("blast_fue", new LoadInitialBundleTask("blast_fue"));
        _tasksDict.Add("uibundle", new LoadInitialBundleTask("uibundle"));
        _tasksDict.Add("audio", new LoadInitialBundleTask("audio")); 
    }

    private void CheckAllBundlesLoaded()
    {
        if (!_bundlesLoading) // not loading
            return;

		if (!_tasksDict.Values.Any(x => !x.IsCompleted)){
			foreach (var task in _tasksDict.Values) {
				task.DoPostAction();
			}
			_tasksDict.Clear();


			_bundlesLoading = false;
			MonoSingleton<AssetBundlesLoader>.Instance.OnAssetBundleLoad -= OnAssetBundleLoad;
			_assetsLoadCallback(true);

		}
    }

    private void DoTasks()
    {
		// Tasks whose bundle is already loaded at the current version complete inside Do. If all
		// of them do, the check below finishes the load at once without waiting for any event.
		foreach (var task in _tasksDict.Values) {
			task.Do();
		}
        CheckAllBundlesLoaded();
    }

	private void OnAssetBundleLoad(string bundleName){
		if (_tasksDict.ContainsKey(bundleName) && !_tasksDict[bundleName].IsCompleted)
			_tasksDict[bundleName].Do();

		// The completion check runs on every bundle event, including events for bundles outside
		// this set.
		CheckAllBundlesLoaded ();
	}
}
