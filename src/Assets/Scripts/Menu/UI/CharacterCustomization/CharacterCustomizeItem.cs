using UnityEngine;

// One skin variant of a character part: shown while its skin is the one applied for its item type.
public class CharacterCustomizeItem : MonoBehaviour
{
    public string SkinName;
    public CharacterCustomizationShopItemType ItemType;

    public void OnChangeSkin(CharacterCustomizationShopItemType itemType, string skinName)
    {
        if (itemType == ItemType)
        {
            gameObject.SetActive(SkinName == skinName);
        }
    }
}
