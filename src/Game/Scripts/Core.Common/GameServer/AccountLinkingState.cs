/// <summary>
/// The three stages of linking an account, from unlinked to linked.
/// </summary>
public enum AccountLinkingState
{
    Unlinked,
    Linking,
    Linked
}
