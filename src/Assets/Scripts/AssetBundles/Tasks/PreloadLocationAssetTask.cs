/// <summary>
/// Completes immediately in Do; its post-action starts loading the bundle, passing false as the
/// second argument, only when it is neither loaded nor cached.
/// </summary>
public class PreloadLocationAssetTask : BaseBundleAssetTask
{
    public PreloadLocationAssetTask(string bundleName) : base(bundleName) {}

    public override void Do()
    {
		IsCompleted = true;
	}
	public override void DoPostAction()
	{
		var loader = AssetBundlesLoader.Instance;
		if (!loader.IsAssetBundleLoaded(BundleName) && !loader.IsBundleCached(BundleName))
		{
			AssetBundlesLoader.Instance.LoadAssetBundle(BundleName, false);
		}
	}
}
