/// <summary>
/// Alias exposing UIBaseWindow.WindowState.Closed as the constant UIWindow.WindowState.CLOSED.
/// </summary>
public static class UIWindow
{
    public static class WindowState
    {
        public const UIBaseWindow.WindowState CLOSED = UIBaseWindow.WindowState.Closed;
    }
}
