/*
 * Lists three action kinds: adding, removing and toggling.
 */
namespace Match3Engine.Creator
{
    public enum CreatorActionType
    {
        Add,
        Remove,
        Toggle
    }
}
