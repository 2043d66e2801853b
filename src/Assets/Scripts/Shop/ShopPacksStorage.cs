/*
 * Asset holding every shop pack together with the shop's on switch, its FUE name and the quest
 * that unlocks it, with lookups over the pack list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Shop
{
    /// <summary>
    /// Хранилище паков
    /// </summary>
    [CreateAssetMenu(menuName = "Shop/Shop packs storage")]
    public class ShopPacksStorage : ScriptableObject
    {
        public bool isOn;
        public string shopFUEName = "open_shop";
        public string questIDToUnlockShop = string.Empty;

        [SerializeField] List<ShopPack> packs = new List<ShopPack>();

        public int Length { get { return packs.Count; } }

        public ShopPack GetShopPack(string key)
        {
            return packs.Find(x => x.key == key);
        }

        public ShopPack GetShopPack(int index)
        {
            return packs[index];
        }

        /// <summary>
        /// Returns only the first pack of that type, or null; GetShopPacks returns every match in a
        /// new list.
        /// </summary>
        public ShopPack GetShopPack(ShopPackType type)
        {
            return packs.Find(x=>x.type == type);
        }

        public List<ShopPack> GetShopPacks(ShopPackType type)
        {
            return packs.FindAll(x => x.type == type);
        }

        public List<ShopPack> GetAllShopPacks()
        {
            // Hands out the stored list itself, so changes made by callers change this asset's
            // data.
            return packs;
        }
    }
}
