/*
 * Loads one bundle through the AssetBundlesLoader. It completes at once when bundles are disabled
 * or when the loaded version equals the bundle's full version; otherwise it starts a load and
 * stays incomplete until the owning loader reruns Do on the bundle-loaded event.
 */
using UnityEngine;

public class LoadInitialBundleTask : BaseBundleAssetTask {
	public LoadInitialBundleTask(string bundleName) : base(bundleName){}

	public override bool IsLoadingScreenRequeired(){
		// A loading screen is wanted only when the bundle is not cached.
		return !MonoSingleton<AssetBundlesLoader>.Instance.IsBundleCached(BundleName);
	}

	public override void Do(){
        if (MonoSingleton<AssetBundlesLoader>.Instance.IsBundlesDisabled()) {
			IsCompleted = true;
			return;
		}

		int loadedVersion;			
		if (MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded (BundleName, out loadedVersion)) {
			int actualVersion = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleFullVersion(BundleName);
			if (actualVersion == loadedVersion) {				
				IsCompleted = true;
				return;
			} else{
				// A stale loaded version is unloaded before the current one is loaded.
				MonoSingleton<AssetBundlesLoader>.Instance.UnloadAssetBundle(BundleName, true, true);
			}
		}	

		// IsCompleted stays false here; completion comes from a later Do call that finds the
		// bundle loaded at the current version.
		MonoSingleton<AssetBundlesLoader>.Instance.LoadAssetBundle(BundleName, true);
	}
}
