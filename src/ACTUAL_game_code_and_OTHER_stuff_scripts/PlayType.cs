public enum PlayType
{
    OnScene
}
