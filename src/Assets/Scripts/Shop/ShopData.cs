/*
 * Save data of the shop. Update copies each ShopController item's key and status into new entries,
 * and keeps the old list when there is no controller.
 */
using System;
using System.Collections.Generic;
using Shop;

[Serializable]
public class ShopData : BaseData
{
    [Serializable]
    public class ShopItemData
    {
        public string key;
        public Status status;
    }

    public List<ShopItemData> shopItems = new List<ShopItemData>();

    public override void Update()
    {
        if (!ShopController.HasInstance)
            return;

        shopItems = ShopController.Instance.shopItems.ConvertAll(x => new ShopItemData { key = x.key, status = x.status });
    }
}
