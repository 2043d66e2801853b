/*
 * Concrete subclass that lets Unity serialize BoosterType-to-Sprite icon lookups.
 */
using UnityEngine;

[System.Serializable]
public class BoosterIconsDictionary : SerializableDictionary<BoosterType, Sprite>
{
    
}
