/// <summary>
/// Where a dialogue speaker's name is placed: left, right or second right.
/// </summary>
public enum DialogueNamePosition
{
    Left,
    Right,
    SecondRight
}
