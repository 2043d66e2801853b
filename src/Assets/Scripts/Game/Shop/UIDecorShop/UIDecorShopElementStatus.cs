/*
 * Base for one visual state of a shop element: subclasses decide from the item whether it shows,
 * and activation toggles this GameObject.
 */
using UnityEngine;

public abstract class UIDecorShopElementStatus : MonoBehaviour
{
    public abstract bool ShouldDisplay(Shop.ShopItem origin);

    public virtual void Activate(Shop.ShopItem origin, UIDecorShopElement element = null)
    {
        gameObject.SetActive(true);
    }
    
    public virtual void Deactivate()
    {
        gameObject.SetActive(false);
    }

}
