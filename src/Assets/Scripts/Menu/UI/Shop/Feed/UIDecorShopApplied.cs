/*
 * Shows this status element only for a bought building shop item whose skin name matches the
 * current skin of the building looked up by that item's name.
 */
using Shop;

public class UIDecorShopApplied : UIDecorShopElementStatus
{
    public override bool ShouldDisplay(ShopItem origin)
    {
        if (origin.status != Status.bought)
            return false;

        var buildingShopItem = origin as BuildingShopItem;
        if (buildingShopItem == null)
            return false;

        var building = GameController.Instance.Locations.GetBuildingByName(buildingShopItem.buildingName);
        // No building with that name means false.
        return building != null && building.CurrentSkin == buildingShopItem.skinName;
    }
}
