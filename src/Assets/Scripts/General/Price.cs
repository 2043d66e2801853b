/*
 * A serializable amount of one soft currency, able to fetch that currency's icon.
 */
using UnityEngine;

[System.Serializable]
public class Price
{
    public SoftCurrencyType currencyType;

    /// <summary>
    /// Цена
    /// </summary>
    public int value;

    public Price(SoftCurrencyType currencyType, int value)
    {
        this.currencyType = currencyType;
        this.value = value;
    }

    public Sprite GetIcon(){
        // Takes the first configured currency whose type matches; with no match, Find yields null
        // and reading sprite throws.
        return ResourceManager.GetCurrencySettings().availableCurrency.Find(x=>x.type == currencyType).sprite;
    }
}
