/*
 * Status widget for unlocked, not yet bought items. It binds one price widget to each of the
 * item's prices and hides widgets beyond the price count. Clicking a price buys with that price
 * and refreshes the owning cell's status.
 */
using Shop;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class UICharacterCustomizationUnlocked : UICharacterCustomizationElementStatus
{
    [SerializeField]
    private UIPrice[] _prices;

    public override bool ShouldDisplay(ShopItem origin)
    {
        return origin.status == Status.unlocked;
    }

    public override void Activate(ShopItem origin, UICharacterCustomizationElement element = null)
    {
        base.Activate(origin);

        for(int i = 0; i < _prices.Length; ++i)
        {
            var elem = _prices[i];

            // Example: with three price widgets and two prices, the third widget is hidden.
            if (i >= origin.prices.Count)
                elem.gameObject.SetActive(false);
            else
            {
                // Captured per iteration so each button buys with its own price.
                var originPrice = origin.prices[i];
                elem.Refresh(originPrice);

                elem.button.onClick.RemoveAllListeners();
                UnityAction onClickAction = null;
                onClickAction = () =>
                {
                    onClickAction = null;

                    origin.Buy(originPrice);
                    // element is null when Activate is called without a cell, and then no refresh
                    // happens.
                    if(element != null)
                    {
                        element.UpdateStatus();
                    }
                };
                elem.button.onClick.AddListener(onClickAction);
            }
        }
    }
}
