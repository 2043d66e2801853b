/*
 * Loads the bundles used by the location objects in the scene and decides, bundle by bundle,
 * whether to load, preload or unload it from the current chapter's location index. CreateTasks
 * collects each BaseLocationAsset under the "Locations" object that needs loading and groups them
 * into one task per variant bundle name. It then adds tasks for the fixed relativeBundles list.
 * DoTasks runs all tasks, and each bundle-loaded event reruns its unfinished task. Once none is
 * incomplete, the post actions run, the tasks are cleared, the handler is removed and the callback
 * receives true.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using Object = UnityEngine.Object;
using System.Text.RegularExpressions;
using Assets.Scripts.Quests;

public class LocationBundlesController
{
	private bool _bundlesLoading;
	private Dictionary<string, BaseBundleAssetTask> _tasksDict;
    private Action<bool> _assetsLoadCallback;
    /// <summary>
    /// True while DoTasks enumerates the tasks. It only triggers the warning logs and does not
    /// block the operations that log them.
    /// </summary>
    private bool _busy;

	/// <summary>
	/// Bundles that get a task in addition to those referenced by location assets. Each is mapped
	/// to its variant name first and is skipped if a location asset already added that bundle.
	/// </summary>
	private static string[] relativeBundles = { 
		"loc1_characters", 
		"loc2_characters", 
		"loc3_characters", 
		"loc1_building_anims_hd", 
		"loc2_building_anims_hd", 
		"loc3_building_anims_hd", 
		"loc4_building_anims_hd",
		"loc3_audio",
		"loc3_uibundle" };

    /// <summary>
    /// Group 1 captures the location number, e.g. "loc2_def_sprites_hd" gives "2".
    /// </summary>
    private static readonly Regex _locBundleDefault = new Regex(@"loc([\d]*)_def_sprites_");
    private static readonly Regex _locBundleRepaired = new Regex(@"loc([\d]*)_rep_sprites_");
    private static readonly Regex _locBuildingAnimBundle = new Regex(@"loc([\d]*)_building_anims_");
	private static readonly Regex _locCharacterBundle = new Regex(@"loc([\d]*)_characters");

    // *** public *** //

	public void LoadAssetsToScene(Action assetsStartLoadCallback, Action<bool> assetsLoadCallback){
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
    /// Counts only LoadLocationAssetsTask entries, so preload and unload tasks never appear in the
    /// "done/total" string, e.g. "3/5".
    /// </summary>
    public string GetProgressString()
    {
        int count = 0;
        int completedCount = 0;

		foreach (var task in _tasksDict.Values) {
			if (task is LoadLocationAssetsTask){
				++count;
				if (task.IsCompleted)
					++completedCount;
			}
		}	
        return string.Format("{0}/{1}", completedCount, count);
    }

	public float GetProgressValue()
    {
        int count = 0;
        float progress = 0;
            
        // A null dictionary, before the first load, counts as fully done.
        if (_tasksDict == null)
            return 1;

		foreach (var task in _tasksDict.Values) {
			if (task is LoadLocationAssetsTask){
				++count;
				progress += MonoSingleton<AssetBundlesLoader>.Instance.GeBundleLoadingProgress(task.BundleName);
			}
		}

		// With no load tasks, for example only preload and unload tasks, progress is 1.
		return (count <= 0) ? 1 : progress / count;
    }

    // *** private *** //

	private void CreateTasks(){
        if (_busy)
            Debug.Log("[LocationBundlesController] Try CreateTasks {0} when already in loop!");
        _tasksDict = new Dictionary<string, BaseBundleAssetTask>();
			
		// Passing true includes inactive children, so disabled location objects are collected too.
		var locationAssets = GameObject.Find("Locations").GetComponentsInChildren<BaseLocationAsset>(true);
		foreach (var locationAsset in locationAssets) {
			if (locationAsset.NeedLoad())
				AddLocationAssetToTask(locationAsset);
		}

		foreach (var bundle in relativeBundles) {
            // The variant name becomes the key, so it must match the name later reported to
            // OnAssetBundleLoad.
            string varBundle = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleVariantName(bundle);
            if (!_tasksDict.ContainsKey(varBundle)) {
				_tasksDict.Add(varBundle, CreateRelTask(varBundle));
			}
		}
	}

    private void AddLocationAssetToTask(BaseLocationAsset locationAsset) {
        string bundleName = locationAsset.bundleName;
        bundleName = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleVariantName(bundleName);

        if (!_tasksDict.ContainsKey(bundleName)) {
            if (_busy)
                Debug.LogFormat("[LocationBundlesController] Try AddLocationAssetToTask {0} when already in loop!", bundleName);
            _tasksDict.Add(bundleName, CreateTask(bundleName));
		}	
		// Location assets that share a bundle end up in one task: the first creates it and each
		// later one is only appended.
		_tasksDict[bundleName].AddLocationAsset(locationAsset);
	}

	private void DoTasks(){
        if (_busy)
            Debug.Log("[LocationBundlesController] Try DoTasks when already in loop!");

        _busy = true;
		foreach (var task in _tasksDict.Values) {
			task.Do();
		}
        _busy = false;

        CheckAllTasksCompleted();
    }

	private void CheckAllTasksCompleted(){
        if (!_bundlesLoading) // not loading
            return;

		if (!_tasksDict.Values.Any(x => !x.IsCompleted)){
			foreach (var task in _tasksDict.Values) {
				task.DoPostAction();
			}
            if (_busy)
                Debug.Log("[LocationBundlesController] Try Clear tasks when already in loop!");
			// Emptying the dictionary makes a later GetProgressValue report 1 and leaves later
			// events without a matching task.
			_tasksDict.Clear();

			_bundlesLoading = false;
			MonoSingleton<AssetBundlesLoader>.Instance.OnAssetBundleLoad -= OnAssetBundleLoad;
			_assetsLoadCallback(true);
		}
	}

	private void OnAssetBundleLoad(string bundleName){
		if (_tasksDict.ContainsKey(bundleName) && !_tasksDict[bundleName].IsCompleted)
			_tasksDict[bundleName].Do();

		CheckAllTasksCompleted ();
	}

	/// <summary>
	/// Picks the task for a location asset's bundle from its name and the current location index.
	/// With current index 2, "loc1_def_sprites_x" gets an unload task (1 &lt; 2),
	/// "loc4_rep_sprites_x" an unload task (4 &gt; 3) and "loc3_rep_sprites_x" a preload task (3 ==
	/// 3). "loc2_def_sprites_x", "loc2_rep_sprites_x" and names matching neither pattern get a
	/// normal load task.
	/// </summary>
	private BaseBundleAssetTask CreateTask(string bundleName){

        // check if this is bundle with first location type

        var match = _locBundleDefault.Match(bundleName);
        if (match.Success){
            var locIndex = int.Parse(match.Groups[1].Value);

            // location is before current, unload this bundle
            if (locIndex < GetCurrentLocationIndex()){             
                if (ResourceManager.GetGeneralSettings().DebugMode)        
                    Debug.Log("Create UnloadLocationAssetTask: " + bundleName);

                return new UnloadLocationAssetTask(bundleName);
            }
        }

        // check if this is bundle with repaired location type

        match = _locBundleRepaired.Match(bundleName);
        if (match.Success){
            var locIndex = int.Parse(match.Groups[1].Value);

            // location is beyond the next one, skip loading this bundle
            if (locIndex > (GetCurrentLocationIndex() + 1)){
                if (ResourceManager.GetGeneralSettings().DebugMode)                            
                    Debug.Log("Create UnloadLocationAssetTask: " + bundleName);

                return new UnloadLocationAssetTask(bundleName);
            }

            // this is next location, preload bundle
            if (locIndex == GetCurrentLocationIndex() + 1){
                if (ResourceManager.GetGeneralSettings().DebugMode)                                
                    Debug.Log("Create PreloadLocationAssetTask: " + bundleName);

                return new PreloadLocationAssetTask(bundleName);
            }
        }

        if (ResourceManager.GetGeneralSettings().DebugMode)                                      
            Debug.Log("Create LoadLocationAssetsTask: " + bundleName);
        return new LoadLocationAssetsTask(bundleName);
	}

	/// <summary>
	/// Applies only the next-or-further rule to the fixed relative bundles. With current index 2,
	/// "loc4_building_anims_hd" gets an unload task and "loc3_characters" a preload task, while
	/// loc1 and loc2 bundles and names such as "loc3_audio" load normally. A name is tested against
	/// the characters pattern only when it does not match the building-anims pattern.
	/// </summary>
	private BaseBundleAssetTask CreateRelTask(string bundleName){
        // check if this is bundle with building anims

        var match = _locBuildingAnimBundle.Match(bundleName);
        if (match.Success){
            var locIndex = int.Parse(match.Groups[1].Value);

            // location is beyond the next one, skip loading this bundle
            if (locIndex > (GetCurrentLocationIndex() + 1)){
                if (ResourceManager.GetGeneralSettings().DebugMode)                            
                    Debug.Log("Create UnloadLocationAssetTask: " + bundleName);
                return new UnloadLocationAssetTask(bundleName);
            }
    
            // this is next location, preload bundle
            if (locIndex == GetCurrentLocationIndex() + 1){
                if (ResourceManager.GetGeneralSettings().DebugMode)                                
                    Debug.Log("Create PreloadLocationAssetTask: " + bundleName);
                return new PreloadLocationAssetTask(bundleName);
            }
        }
        else
        {
            // check if this is bundle with characters

            match = _locCharacterBundle.Match(bundleName);
            if (match.Success){
                var locIndex = int.Parse(match.Groups[1].Value);

                // location is beyond the next one, skip loading this bundle
                if (locIndex > (GetCurrentLocationIndex() + 1)){
                    if (ResourceManager.GetGeneralSettings().DebugMode)        
                        Debug.Log("Create UnloadLocationAssetTask: " + bundleName);

                    return new UnloadLocationAssetTask(bundleName);
                }

                // this is next location, preload bundle
                if (locIndex == GetCurrentLocationIndex() + 1){
                    if (ResourceManager.GetGeneralSettings().DebugMode)                
                        Debug.Log("Create PreloadLocationAssetTask: " + bundleName);

                    return new PreloadLocationAssetTask(bundleName);
                }
            }
        }

        if (ResourceManager.GetGeneralSettings().DebugMode)                
            Debug.Log("Create LoadLocationAssetsTask: " + bundleName);
        return new LoadLocationAssetsTask(bundleName);
    }

	/// <summary>
	/// Read afresh on every classification, from the quest system's current chapter.
	/// </summary>
	private int GetCurrentLocationIndex()
	{
		Chapter c = MonoSingleton<QuestSystem>.Instance.GetCurrentChapter();
		return c.LocationIndex;
	}
}
