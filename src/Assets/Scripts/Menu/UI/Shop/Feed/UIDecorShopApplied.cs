/*
 * Decor shop status widget shown whenever the item's status is bought.
 */
using Shop;

public class UIDecorShopApplied : UIDecorShopElementStatus
{
    public override bool ShouldDisplay(ShopItem origin)
    {
        return origin.status == Status.bought;
    }
}
