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
    }
}
