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

        // The skin's picture in the wardrobe: the sprite at the item's icon path in its bundle.
        public override Sprite GetIconSprite()
        {
            return AssetBundlesLoader.Instance.GetBundleAsset<Sprite>(iconPrefabBundleName, iconPrefabPath);
        }

        // A skin has no purchase cutscene: once affordable it is paid for and owned at once.
        public override void ShowCutsene()
        {
            Complete();
        }
    }
}
