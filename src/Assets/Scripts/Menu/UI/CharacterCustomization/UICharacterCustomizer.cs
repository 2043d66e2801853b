/*
 * Applies skins to a character preview by sending each item type and skin name to every
 * CharacterCustomizeItem under this object, inactive ones included. The item list is built lazily,
 * so ChangeSkin also works if called before Awake.
 */
using System.Linq;
using UnityEngine;
using Spine.Unity;

public class UICharacterCustomizer : MonoBehaviour
{
    private CharacterCustomizeItem[] _items;


    void Awake()
    {
        if (_items == null)
        {
            InitItems();
        }
    }

    public void ApplySkins(CharacterCustomizationState state)
    {
        // Calls ChangeSkin once for each applied skin in the state.
        foreach (var elem in state.GetAppliedSkins())
        {
            ChangeSkin(elem.Key, elem.Value);
        }
    }

    public void ChangeSkin(CharacterCustomizationShopItemType itemType, string skinName)
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.Log(itemType);
        }

        if (_items == null)
        {
            InitItems();
        }

        for (int i = 0; i < _items.Length; i++)
        {
            _items[i].OnChangeSkin(itemType, skinName);
        }

        if (itemType == CharacterCustomizationShopItemType.HorseBodySkin)
        {
            // For horse body skins, the lookup only logs in debug mode when no child matches both
            // the name and the type.
            var targetSkeleton = _items.Where(x => x.SkinName == skinName && x.ItemType == CharacterCustomizationShopItemType.HorseBodySkin).FirstOrDefault();
            if (targetSkeleton == null)
            {
                if (ResourceManager.GetGeneralSettings().DebugMode)
                {
                    Debug.Log("targetSkeleton can't be null, check it.");
                }
            }
        }
    }

    private void InitItems()
    {
        // The true argument includes inactive children, so hidden parts also receive skin changes.
        _items = GetComponentsInChildren<CharacterCustomizeItem>(true);
    }
}
