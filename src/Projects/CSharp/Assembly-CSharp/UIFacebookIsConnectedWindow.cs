/// <summary>
/// Window type with no behavior of its own beyond UIBaseWindow.
/// </summary>
public class UIFacebookIsConnectedWindow : UIBaseWindow
{
}
