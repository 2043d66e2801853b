/// <summary>
/// Supplies a loading screen's start and end texts and its progress value.
/// </summary>
public abstract class BaseLoadingMode
{
    public abstract string GetLoadingStartAnimationText();
    public abstract string GetLoadingEndAnimationText();
    public abstract float GetProgressValue();
}
