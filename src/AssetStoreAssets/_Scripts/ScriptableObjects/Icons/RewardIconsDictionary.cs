/*
 * Concrete non-generic subclass that lets Unity serialize RewardType-to-Sprite lookups.
 */
using UnityEngine;

[System.Serializable]
public class RewardIconsDictionary : SerializableDictionary<RewardType, Sprite>
{
    
}
