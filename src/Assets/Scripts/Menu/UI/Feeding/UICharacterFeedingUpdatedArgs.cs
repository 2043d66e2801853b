/*
 * Payload of a feeding-updated event: the character, the new and previous feed, and the item type.
 */
using UnityEngine;

public class UICharacterFeedingUpdatedArgs : UIEventsArgs
{
    public string characterName;
    public string feedName;
    public string prevFeed;
    public CharacterCustomizationShopItemType type;
}
