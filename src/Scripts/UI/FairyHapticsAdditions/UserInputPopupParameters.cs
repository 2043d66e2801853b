/// <summary>
/// Holds a text, an initial value and a character limit for a user input popup.
/// </summary>
public class UserInputPopupParameters
{
    public string Text;
    public string InitialValue;
    public int CharacterLimit;
}
