/*
 * Shop item for animals; buying runs the base currency check, and the cutscene it starts also
 * completes the purchase.
 */
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Shop
{
    [CreateAssetMenu(menuName = "Shop/AnimalShopItem")]
    public class AnimalShopItem : ShopItem
    {
        public override ShopItemType Type { get { return ShopItemType.animal; } }

        public override string LocalizedShopItemDescription
        {
            get
            {
                return Language.Get(key + ".Description", "Shop");
            }
        }

        public override string LocalizedBoughtText
        {
            get
            {
                return Language.Get("Animals.Bought", "Shop");
            }
        }

        public override void Buy(Price price)
        {
            base.Buy(price);
        }

        /// <summary>
        /// Loads the cutscene named by cutsceneObjectName, starts it, then calls Complete at once,
        /// so currency is charged when playback begins, not when it ends.
        /// </summary>
        public override void ShowCutsene()
        {
            ActionManager.Instance.ReadFromScriptableObject(cutsceneObjectName, new Quest(), true);
            ActionManager.Instance.Start();
            Complete();
        }
    }

}
