/*
 * Payload of a customization-updated event: the character, the previous and new item keys, the
 * item type and the resulting customization state.
 */
using UnityEngine;

public class UICharacterCustomizationUpdatedArgs : UIEventsArgs
{
    public string characterName;
    public string prevKey;
    public string newKey;
    public CharacterCustomizationShopItemType itemType;
    public CharacterCustomizationState state;
}
