/// <summary>
/// An enum with no members declared.
/// </summary>
public enum ShowResult
{
}
