/*
 * Built per character by the customization controller and read by the customizer, it holds at most
 * one skin name per item type.
 */
using System.Collections.Generic;

// The skins applied to one character, by item type.
public class CharacterCustomizationState
{
    private readonly Dictionary<CharacterCustomizationShopItemType, string> _skins = new Dictionary<CharacterCustomizationShopItemType, string>();

    public string CharacterName { get; private set; }

    public CharacterCustomizationState(string characterName)
    {
        CharacterName = characterName;
    }

    public void SetSkin(CharacterCustomizationShopItemType type, string skinName)
    {
        // Setting a type again replaces its skin.
        _skins[type] = skinName;
    }

    public Dictionary<CharacterCustomizationShopItemType, string> GetAppliedSkins()
    {
        return _skins;
    }
}
