/// <summary>
/// The only play type is OnScene, which is also the default value.
/// </summary>
public enum PlayType
{
    OnScene
}
