/// <summary>
/// Reports resource loading. Both texts use the ResourcesLoading keys, and progress is taken
/// directly from SceneLoader.Instance.GetBundlesLoadingProgress.
/// </summary>
public class ResourcesLoadingMode : BaseLoadingMode
{
    public override string GetLoadingEndAnimationText()
    {
        return Language.Get("LoadingScreen.ResourcesLoading", "Common");
    }

    public override string GetLoadingStartAnimationText()
    {
        return Language.Get("LoadingScreen.ResourcesLoading...", "Common");
    }

    public override float GetProgressValue()
    {
        return SceneLoader.Instance.GetBundlesLoadingProgress();
    }
}
