using UnityEngine;

namespace Shop
{
    [CreateAssetMenu(menuName = "Shop/CharacterCustomizationShopItem")]
    public class CharacterCustomizationShopItem : ShopItem
    {
        public string customizeKey;

        public override ShopItemType Type { get { return ShopItemType.customization; } }

        public void ApplyCustomizeSkin()
        {
            MonoSingleton<CharactersCustomizationController>.Instance.ApplySkin(customizeKey);
        }
    }
}
