/// <summary>
/// Whether a popup was accepted or denied.
/// </summary>
public enum PopupCallbackType
{
    Accepted,
    Denied
}
