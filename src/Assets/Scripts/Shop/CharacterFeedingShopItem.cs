using UnityEngine;

namespace Shop
{
    [CreateAssetMenu(menuName = "Shop/CharacterFeedingShopItem")]
    public class CharacterFeedingShopItem : ShopItem
    {
        public string feedKey;

        public override ShopItemType Type { get { return ShopItemType.feed; } }

        public void SelectFeed()
        {
            MonoSingleton<FeedingController>.Instance.SelectFeed(feedKey);
        }

        // The feed's picture in the pets' shop: the sprite at the item's icon path in its bundle.
        public override Sprite GetIconSprite()
        {
            return AssetBundlesLoader.Instance.GetBundleAsset<Sprite>(iconPrefabBundleName, iconPrefabPath);
        }

        // A feed has no purchase cutscene: an affordable one is paid for and owned at once.
        public override void Buy(Price price)
        {
            if (GameController.Instance.HasCurrencyAmount(price.value, price.currencyType))
            {
                m_Price = price;
                Complete();
            }
            else
            {
                base.Buy(price);
            }
        }
    }
}
