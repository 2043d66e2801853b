/// <summary>
/// Four animation modes; Default is first, so an unset field reads Default.
/// </summary>
public enum UIAnimationMode
{
    Default,
    Force,
    Immediate,
    Fade
}
