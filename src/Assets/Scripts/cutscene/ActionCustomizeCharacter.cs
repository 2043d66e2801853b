/*
 * Cutscene action that buys a character customization item from the shop by key and applies its
 * skin. Start only calls Finish, and both Finish and ForceFinish apply the item before the base
 * call. A key that finds nothing, or finds an item that is not a customization item, changes
 * nothing.
 */
using Assets.Scripts.Quests;
using Shop;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    class ActionCustomizeCharacter : ActionBase
    {
        public string ShopItemKey;
        
        public override void Start()
        {
            Finish();
        }

        public override void Finish()
        {
            CustomizeCharacter();
            base.Finish();
        }

        public override void ForceFinish()
        {
            CustomizeCharacter();

            base.ForceFinish();
        }

        public override void Update()
        {

        }

        void CustomizeCharacter()
        {
            var customizedItem = MonoSingleton<ShopController>.Instance.GetShopItemByKey(ShopItemKey) as CharacterCustomizationShopItem;
            if (customizedItem != null)
            {
                MonoSingleton<ShopController>.Instance.BuyShopItem(customizedItem.key);
                customizedItem.ApplyCustomizeSkin();
            }
        }
    }
}
