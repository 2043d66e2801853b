/// <summary>
/// Uses the generic loading keys for both texts and always reports progress 1, that is, already
/// finished.
/// </summary>
public class DefaultLoadingMode : BaseLoadingMode
{
    public override string GetLoadingEndAnimationText()
    {
        return Language.Get("LoadingScreen.Loading", "Common");
    }

    public override string GetLoadingStartAnimationText()
    {
        return Language.Get("LoadingScreen.Loading...", "Common");
    }

    public override float GetProgressValue()
    {
        return 1;
    }
}
