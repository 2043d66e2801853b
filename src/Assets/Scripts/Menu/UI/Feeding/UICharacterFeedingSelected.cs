/*
 * Status widget for a bought feed that is currently selected, the complement of
 * UICharacterFeedingBought among bought feeds.
 */
using Shop;
using UnityEngine;


public class UICharacterFeedingSelected : UICharacterCustomizationElementStatus
{
    public override bool ShouldDisplay(ShopItem origin)
    {
        if (origin.status != Status.bought)
            return false;

        var shopItemCost = origin as CharacterFeedingShopItem;
        if (shopItemCost == null)
            return false;

        return MonoSingleton<FeedingController>.Instance.IsFeedSelected(shopItemCost.feedKey);
    }
}
