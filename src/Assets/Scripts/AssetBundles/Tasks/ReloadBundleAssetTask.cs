/// <summary>
/// Creating the task unloads the bundle at once if it is loaded. Do then requests a load and marks
/// the task complete only on a call where the bundle reports loaded.
/// </summary>
public class ReloadBundleAssetTask : BaseBundleAssetTask
{
    public ReloadBundleAssetTask(string bundleName) : base(bundleName)
    {
        if (AssetBundlesLoader.Instance.IsAssetBundleLoaded(bundleName))
        {
            AssetBundlesLoader.Instance.UnloadAssetBundle(bundleName, true, true);
        }
    }

    public override void Do()
    {
        if (AssetBundlesLoader.Instance.IsAssetBundleLoaded(BundleName))
        {
            IsCompleted = true;
        }
        else
        {
            AssetBundlesLoader.Instance.LoadAssetBundle(BundleName);
        }
    }
}
