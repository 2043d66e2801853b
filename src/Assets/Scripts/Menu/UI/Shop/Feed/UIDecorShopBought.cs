/*
 * Decor shop status widget for bought items. On activation it replaces the apply button's
 * listeners with a single handler.
 */
using Shop;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIDecorShopBought : UIDecorShopElementStatus
{
    [SerializeField]
    private Button _applyButton;

    public override bool ShouldDisplay(ShopItem origin)
    {
        // Gives the same result as UIDecorShopApplied: true exactly when the status is bought.
        if (origin.status != Status.bought)
            return false;

        return true;
    }

    public override void Activate(ShopItem origin, UIDecorShopElement element = null)
    {
        base.Activate(origin);

        _applyButton.onClick.RemoveAllListeners();
        UnityAction onClickAction = null;
        onClickAction = () =>
        {
            onClickAction = null;
        };
        _applyButton.onClick.AddListener(onClickAction);
    }
}
