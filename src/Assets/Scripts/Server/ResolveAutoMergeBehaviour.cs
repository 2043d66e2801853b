/// <summary>
/// Exposes AutoMergeBehaviour.AutoMergeOnMainDataMatch as a constant under this class's name.
/// </summary>
public static class ResolveAutoMergeBehaviour
{
    public const AutoMergeBehaviour AutoMergeOnMainDataMatch = AutoMergeBehaviour.AutoMergeOnMainDataMatch;
}
