/*
 * Status widget for a bought character customization item whose skin is currently applied; any
 * other status or item type gets false.
 */
using Shop;
using UnityEngine;

public class UICharacterCustomizationApplied : UICharacterCustomizationElementStatus
{
    public override bool ShouldDisplay(ShopItem origin)
    {
        if (origin.status != Status.bought)
            return false;

        var shopItemCost = origin as CharacterCustomizationShopItem;
        if (shopItemCost == null)
            return false;

        return MonoSingleton<CharactersCustomizationController>.Instance.IsSkinApplied(shopItemCost.customizeKey);
    }
}
