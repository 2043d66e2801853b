/// <summary>
/// Reports location loading. Both texts use the LocationsLoading keys. Progress comes from
/// GameController's Locations, and stays at 0 while no GameController instance exists or its
/// Locations is still null.
/// </summary>
public class LocationsLoadingMode : BaseLoadingMode
{
    public override string GetLoadingEndAnimationText()
    {
        return Language.Get("LoadingScreen.LocationsLoading", "Common");
    }

    public override string GetLoadingStartAnimationText()
    {
        return Language.Get("LoadingScreen.LocationsLoading...", "Common");
    }

    public override float GetProgressValue()
    {
        if (GameController.HasInstance && GameController.Instance.Locations != null)
        {
            return GameController.Instance.Locations.GetLoadingProgressValue();
        }
        return 0;
    }
}
