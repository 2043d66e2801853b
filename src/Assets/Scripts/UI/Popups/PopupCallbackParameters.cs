/// <summary>
/// What a popup reports back: accepted or denied, plus extra data of any type.
/// </summary>
public class PopupCallbackParameters
{
    public PopupCallbackType CallbackType;

    public object CustomData;
}
