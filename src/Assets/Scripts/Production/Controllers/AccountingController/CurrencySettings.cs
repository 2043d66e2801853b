/*
 * Asset listing each soft currency's type, display sprite and starting amount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Currency/Create Settings")]
public class CurrencySettings : ScriptableObject
{
    [Serializable]
    public struct CurrencySettingsItem
    {
        public SoftCurrencyType type;
        public Sprite sprite;
        public Int32 startValue;
    }
    
    public List<CurrencySettingsItem> availableCurrency = new List<CurrencySettingsItem>();
}
