/*
 * A named, typed group of shop items, with lookups by key or by position.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Shop
{
    /// <summary>
    /// Пак магазина (1 анимал, несколько декораций, сезонное, etc.
    /// </summary>
    [CreateAssetMenu(menuName = "Shop/Shop pack")]
    public class ShopPack : ScriptableObject
    {
        public string key;
        public ShopPackType type;

        public List<ShopItem> shopItems = new List<ShopItem>();

        public int Length { get { return shopItems.Count; } }

        /// <summary>
        /// Returns the first item whose key matches, or null when none does; the index overload
        /// throws when the index is out of range.
        /// </summary>
        public ShopItem GetShopItem(string key)
        {
            return shopItems.Find(x => x.key == key);
        }

        public ShopItem GetShopItem(int index)
        {
            return shopItems[index];
        }

    }
}
