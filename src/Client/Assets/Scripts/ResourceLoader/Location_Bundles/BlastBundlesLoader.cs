/*
 * Loads two fixed bundles through the AssetBundlesLoader singleton and reports completion once.
 * LoadBundles subscribes to the loader's bundle-loaded event, builds one task per bundle, and
 * fires the start callback if any task needs a loading screen. It then runs every task. Each load
 * event reruns the matching unfinished task, and when none is incomplete the post actions run, the
 * tasks are cleared, the handler is removed and the load callback receives true. Until then
 * _bundlesLoading makes a second LoadBundles call return at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Object = UnityEngine.Object;

public class BlastBundlesLoader
{
    private bool _bundlesLoading;
	private Dictionary<string, BaseBundleAssetTask> _tasksDict = new Dictionary<string, BaseBundleAssetTask>();
    private Action<bool> _assetsLoadCallback;
    /// <summary>
    /// Set while DoTasks enumerates the tasks. A completion check reached from inside that loop,
    /// for example through OnAssetBundleLoad, then returns early instead of clearing the dictionary
    /// being enumerated.
    /// </summary>
    private bool _doTasks = false;

    // *** public *** //

    public bool BundlesLoading
    {
        get
        {
            return _bundlesLoading;
        }
    }

	public void LoadBundles(Action assetsStartLoadCallback, Action<bool> assetsLoadCallback){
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
    /// Averages the loader's per-bundle progress over the non-null tasks, so one bundle at 0.5 and
    /// one at 1.0 gives 0.75. An empty dictionary, as after completion clears it, counts as 1.
    /// </summary>
    public float GetProgressValue()
    {
        if (_tasksDict == null)
            return 0;

        if (_tasksDict.Count == 0)
            return 1;

        int count = 0;
        float progress = 0;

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
		_tasksDict = new Dictionary<string, BaseBundleAssetTask>();

		_tasksDict.Add("blast_res", new LoadInitialBundleTask("blast_res"));
		_tasksDict.Add("blast_fue", new LoadInitialBundleTask("blast_fue"));
	}

    private void CheckAllBundlesLoaded()
    {
        if (!_bundlesLoading) // not loading
            return;

        if (_doTasks) // DoTasks not finished
            return;

		// No incomplete task left; this is also true for an empty dictionary.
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
        _doTasks = true;
		foreach (var task in _tasksDict.Values) {
			task.Do();
		}
        _doTasks = false;

        CheckAllBundlesLoaded();
    }

	private void OnAssetBundleLoad(string bundleName){
		// Events for bundles outside this set or already completed are ignored, and completion is
		// checked only after a task reruns.
		if (_tasksDict.ContainsKey(bundleName) && !_tasksDict[bundleName].IsCompleted){
			_tasksDict[bundleName].Do();
			CheckAllBundlesLoaded();
		}
	}
}
