/*
 * Resolves each location asset registered on the task against an asset bundle and hands the
 * resulting object to that asset. Do has three outcomes: it completes at once when bundles are
 * disabled, it distributes assets when the bundle is already loaded, or it asks the loader to load
 * the bundle. On the last path IsCompleted is left unset, so only a later Do that finds the bundle
 * loaded reaches PutGameObjects and completes the task.
 */
using UnityEngine;

public class LoadLocationAssetsTask : BaseBundleAssetTask
{
	public LoadLocationAssetsTask(string bundleName) : base(bundleName) {}
	/// <summary>
	/// A loading screen is requested only when the bundle is not already in the loader's cache.
	/// </summary>
	public override bool IsLoadingScreenRequeired() { return !AssetBundlesLoader.Instance.IsBundleCached(BundleName); }
    public override void Do()
    {
        if (AssetBundlesLoader.Instance.IsBundlesDisabled())
        {
            IsCompleted = true;
            return;
        }
        if (AssetBundlesLoader.Instance.IsAssetBundleLoaded(BundleName))
        {
            PutGameObjects();
        }
        else
        {
            // Completion is not set here; PutGameObjects, which sets IsCompleted, runs only on a
            // call where the bundle reports loaded.
            AssetBundlesLoader.Instance.LoadAssetBundle(BundleName);
        }
    }

    private void PutGameObjects()
    {
        // A problem with one entry skips only that entry: both the continue statements and the
        // NullReferenceException handler move on to the next asset.
        foreach (var locationAsset in _locationAssets)
        {
            try
            {
                Object asset;
				BaseLocationAsset.LoadAssetType loadAssetType = locationAsset.GetLoadAssetType();
                switch (loadAssetType)
                {
                    case BaseLocationAsset.LoadAssetType.GameObject:
                        // GameObjects and the default case are looked up by full path, while
                        // sprites and skeleton data are looked up by asset name.
                        asset = AssetBundlesLoader.Instance.GetBundleAsset<GameObject>(BundleName, locationAsset.GetFullPath());
                        break;
                    case BaseLocationAsset.LoadAssetType.Sprite:
                        // For sprites the named bundle asset is a links settings object, and the
                        // sprite itself is then fetched from it by spriteName.
                        var spriteAtlas = AssetBundlesLoader.Instance.GetBundleAssetByName<SpritesInAtlasesLinksSettings>(BundleName, locationAsset.GetAssetName());
                        if (spriteAtlas == null)
                        {
                            Debug.Log("Can't find SpritesInAtlasesLinksSettings: " + locationAsset.bundleName + ", " + locationAsset.GetFullPath(), locationAsset.gameObject);
                            continue;
                        }
                        var spriteName = (locationAsset as LocationSpriteAsset).spriteName;
                        Sprite sprite;
                        if (!spriteAtlas.TryGetSprite(spriteName, out sprite))
                        {
                            // The missing-sprite error is logged only in debug mode; the entry is
                            // skipped either way.
                            if (ResourceManager.GetGeneralSettings().DebugMode)
                                Debug.LogError(string.Format("Cant find sprite {0} in atlas {1} for object {2}!", spriteName, locationAsset.GetFullPath(), locationAsset.gameObject.name));
                            continue;
                        }
                        asset = sprite;
                        break;
                    case BaseLocationAsset.LoadAssetType.SkeletonDataAsset:
                        var skeletonData = AssetBundlesLoader.Instance.GetBundleAssetByName<Spine.Unity.SkeletonDataAsset>(BundleName, locationAsset.GetAssetName());
                        if (skeletonData == null)
                        {
                            Debug.Log("Can't find skeletonDataAsset: " + locationAsset.bundleName + ", " + locationAsset.GetFullPath(), locationAsset.gameObject);
                            continue;
                        }
                        asset = skeletonData;
                        break;
                    default:
                        // Any other load type is fetched by full path as a plain Object.
                        asset = AssetBundlesLoader.Instance.GetBundleAsset<Object>(BundleName, locationAsset.GetFullPath());
                        break;
                }
                // Every branch that reaches this line has assigned asset; a missing settings
                // object, sprite or skeleton data never gets here because of the continue
                // statements.
                locationAsset.PutObject(asset);
            }
            catch (System.NullReferenceException e)
            {
                // Only null references are caught; any other exception leaves the loop and
                // IsCompleted stays unset.
                Debug.LogError(e);   
            }
        }
        IsCompleted = true;
    }
}
