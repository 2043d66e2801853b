/*
 * Editor-created asset listing advertisement rewards, each with a reward type, an amount and a
 * weight read through IWeightObject.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = nameof(AdvertisementRewardSettings), menuName = "Settings/Advertisement reward settings")]
public class AdvertisementRewardSettings : ScriptableObject
{
    [System.Serializable]
    public struct AdvertisementReward : IWeightObject
    {
        public RewardType rewardType;
        public int amount;
        [SerializeField] private float weight;

        public float Weight
        {
            get => weight;
            // The setter discards any assigned value, so Weight always returns the serialized
            // field set in the inspector.
            set { }
        } 
    }


    
    public List<AdvertisementReward> advertisementSettings = new List<AdvertisementReward>();
}
