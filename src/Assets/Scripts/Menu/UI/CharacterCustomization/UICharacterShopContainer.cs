/*
 * Fills a container from the shop pack named by _packKey, adding an element for each shop item not
 * already present. It then refreshes every element's status widgets and cooldown text. It can also
 * be run from the inspector context menu.
 */
using Shop;
using UnityEngine;
using UnityEngine.UI;

public class UICharacterShopContainer : UIContainer<UICharacterCustomizationElement, ShopItem>
{
    [SerializeField]
    private string _packKey;

    [ContextMenu("Update Container")]
    public virtual void UpdateContainer()
    {
        var pack = MonoSingleton<Shop.ShopController>.Instance.shopPacksStorage.GetShopPack(_packKey);
        foreach (var elem in pack.shopItems)
        {
            if (!Contains(elem))
            {
                Add(elem);
            }
        }

        // Refreshes every element, not only new ones, so existing cells reflect the current
        // statuses.
        Foreach(x => x.UpdateStatus());
        Foreach(x => x.UpdateTimes());
    }

    protected override string GetKey(ShopItem origin)
    {
        return origin.key;
    }
}
