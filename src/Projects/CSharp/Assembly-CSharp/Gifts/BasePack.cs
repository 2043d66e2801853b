using System.Collections.Generic;
using UnityEngine;

namespace Gifts
{
    // A named pack of gifts, given all at once (shop purchases' additional rewards).
    public class BasePack : ScriptableObject
    {
        public List<GiftNode> gifts = new List<GiftNode>();

        public void ApplyAllGifts()
        {
            foreach (var gift in gifts)
            {
                gift.ApplyGift();
            }
        }
    }

    // All gift packs ("settings" bundle, Assets/SettingsBundles/AllGiftsPacks.asset), found by pack name.
    public class AllGiftsPacks : ScriptableObject
    {
        public List<BasePack> packs = new List<BasePack>();

        public BasePack GetPack(string packName)
        {
            return string.IsNullOrEmpty(packName) ? null : packs.Find(x => x != null && x.name == packName);
        }
    }
}
