/// <summary>
/// Clears the object from every location asset first, then unloads the bundle if it is loaded,
/// passing false as the second argument, and completes in a single Do call.
/// </summary>
public class UnloadLocationAssetTask : BaseBundleAssetTask
{
    public UnloadLocationAssetTask(string bundleName) : base(bundleName) {}
    public override void Do()
    {
        foreach (var locationAsset in _locationAssets)
        {
            locationAsset.ClearObject();
        }

        if(AssetBundlesLoader.Instance.IsAssetBundleLoaded(BundleName))
            AssetBundlesLoader.Instance.UnloadAssetBundle(BundleName, false, true);
        IsCompleted = true;
    }
}
