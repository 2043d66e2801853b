/*
 * State shown for unlocked items. It fills each price widget from the item's prices in order and
 * hides widgets beyond the price count. It also wires each price button to buy at that price and
 * then refresh the owning element.
 */
using UnityEngine;

public class UIDecorShopUnlocked : UIDecorShopElementStatus
{
    [SerializeField] private UIPrice[] _prices;

    public override bool ShouldDisplay(Shop.ShopItem origin)
    {
        return origin.status == Shop.Status.unlocked;
    }

    public override void Activate(Shop.ShopItem origin, UIDecorShopElement element = null)
    { 
        base.Activate(origin);
        
        for (int i = 0; i < _prices.Length; i++)
        {
            UIPrice priceObject = _prices[i];

            if (i < origin.prices.Count)
            {
                var originPrice = origin.prices[i];
                priceObject.Refresh(originPrice);
                // Clearing listeners first keeps repeated activations from stacking several
                // purchase handlers on one button.
                priceObject.button.onClick.RemoveAllListeners();

                UnityEngine.Events.UnityAction onClickAction = null;
                
                onClickAction = delegate
                {
                    onClickAction = null;

                    origin.Buy(originPrice);

                    // Refreshing the element after a purchase lets the new item status switch
                    // which state object is visible.
                    if (element != null)
                        element.UpdateStatus();
                };
                
                priceObject.button.onClick.AddListener(onClickAction);
            }
            else
            {
                priceObject.gameObject.SetActive(false);
            }
        }
    }
}
