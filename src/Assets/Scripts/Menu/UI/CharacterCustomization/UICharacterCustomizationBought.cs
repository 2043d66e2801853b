/*
 * Status widget for a bought customization item whose skin is not applied. On activation it
 * rewires the apply button so that a click applies that item's skin through the shop item.
 */
using Shop;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UICharacterCustomizationBought : UICharacterCustomizationElementStatus
{
    [SerializeField]
    private Button _applyButton;

    public override bool ShouldDisplay(ShopItem origin)
    {
        if (origin.status != Status.bought)
            return false;

        var shopItemCost = origin as CharacterCustomizationShopItem;
        if (shopItemCost == null)
            return false;

        return !MonoSingleton<CharactersCustomizationController>.Instance.IsSkinApplied(shopItemCost.customizeKey);
    }

    public override void Activate(ShopItem origin, UICharacterCustomizationElement element = null)
    {
        base.Activate(origin);

        // Clearing first means re-activating for another item replaces the handler instead of
        // adding a second one.
        _applyButton.onClick.RemoveAllListeners();
        UnityAction onClickAction = null;
        onClickAction = () =>
        {
            onClickAction = null;

            var shopItemCost = origin as CharacterCustomizationShopItem;
            shopItemCost.ApplyCustomizeSkin();
        };
        _applyButton.onClick.AddListener(onClickAction);
    }
}
