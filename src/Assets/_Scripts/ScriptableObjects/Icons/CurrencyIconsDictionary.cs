/*
 * Concrete subclass that lets Unity serialize SoftCurrencyType-to-Sprite icon lookups.
 */
using UnityEngine;

[System.Serializable]
public class CurrencyIconsDictionary : SerializableDictionary<SoftCurrencyType, Sprite>
{
    
}
