/*
 * Status widget shown for feed items whose status is locked.
 */
using Shop;
using UnityEngine;

public class UICharacterFeedingLocked : UICharacterCustomizationElementStatus
{
    public override bool ShouldDisplay(ShopItem origin)
    {
        return origin.status == Status.locked;
    }
}
