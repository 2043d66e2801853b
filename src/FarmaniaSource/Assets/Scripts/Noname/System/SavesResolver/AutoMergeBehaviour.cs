/// <summary>
/// Three modes for merging saves: off, keep local, or merge when main data match.
/// </summary>
public enum AutoMergeBehaviour
{
    Disabled,
    KeepLocalSaves,
    AutoMergeOnMainDataMatch
}
