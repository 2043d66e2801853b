/*
 * Fills a list of shop elements from the shop pack named by the serialized pack key, then asks
 * every element to refresh its status display. Existing elements are kept and only items not
 * already present are appended, so calling this again each time the screen opens or an update
 * event arrives adds just the new pack items.
 */
using UnityEngine;

public class UIDecorShopContainer : UIContainer<UIDecorShopElement, Shop.ShopItem>
{
    [SerializeField]
    private string _packKey;
    [SerializeField]
    private DecorShopItemType _itemType;
    
    public DecorShopItemType ItemType
    {
        get { return _itemType; }
    }

    [ContextMenu("Update Container")]
    public void UpdateContainer()
    {
        Shop.ShopPack shopPack = MonoSingleton<Shop.ShopController>.Instance.shopPacksStorage.GetShopPack(_packKey);
        
        if (ResourceManager.GetGeneralSettings().DebugMode) 
            Debug.Log(_packKey);
        
        foreach (Shop.ShopItem shopItem in shopPack.shopItems)
        {
            if (!Contains(shopItem))
                Add(shopItem);
        }
        
        Foreach(element => element.UpdateStatus());
    }

    protected override string GetKey(Shop.ShopItem origin)
    {
        return origin.key;
    }
}
