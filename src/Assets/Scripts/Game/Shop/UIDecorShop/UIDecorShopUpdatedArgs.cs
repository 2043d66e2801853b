/// <summary>
/// Event data for a decor change: character, old and new keys, item type.
/// </summary>
public class UIDecorShopUpdatedArgs : UIEventsArgs
{
    public string characterName;
    public string prevKey;
    public string newKey;
    public DecorShopItemType itemType;
}
