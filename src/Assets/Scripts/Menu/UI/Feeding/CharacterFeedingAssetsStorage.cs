using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CharacterFeedAsset
{
    public string FeedName;
    public string PetKey;
    public int CooldownInSecs;
}

// Feeding settings ("settings" bundle): the pets, how many feedings earn their reward, and the feeds.
public class CharacterFeedingAssetsStorage : ScriptableObject
{
    [Serializable]
    public class FeedablePet
    {
        public string PetKey;
        public CharacterCustomizationShopItemType type;
        public int FeedTimesForReward = 3;
        public SoftCurrencyType RewardType = SoftCurrencyType.Coins;
        public int RewardValue;
    }

    public List<FeedablePet> pets = new List<FeedablePet>();
    public List<CharacterFeedAsset> feeds = new List<CharacterFeedAsset>();
}
