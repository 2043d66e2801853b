using System;
using System.Collections.Generic;
using UnityEngine;

// Customization settings ("settings" bundle): which character and item type each skin key dresses.
public class CharacterCustomizationAssetsStorage : ScriptableObject
{
    [Serializable]
    public class SkinItem
    {
        public string key;
        public string characterName;
        public CharacterCustomizationShopItemType type;
    }

    public List<SkinItem> skins = new List<SkinItem>();

    public SkinItem GetSkin(string key)
    {
        return skins.Find(x => x.key == key);
    }
}
