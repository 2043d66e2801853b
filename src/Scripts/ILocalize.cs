/// <summary>
/// Contract for objects that refresh themselves when the language is switched.
/// </summary>
public interface ILocalize
{
    void OnLanguageSwitch();
}
