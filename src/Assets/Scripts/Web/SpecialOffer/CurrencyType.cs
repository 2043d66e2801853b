/*
 * Defines currency kinds and a lookup from config strings. The string is lowercased and matched to
 * "$", "coins" or "group"; any other string gives RealMoney.
 */
using System;
using System.Collections.Generic;

public enum CurrencyType
{
    GameMoney,
    RealMoney,
    /// <summary>
    /// An alias with the same value as RealMoney.
    /// </summary>
    Real = RealMoney,
    Group
}

public static class CurrencyTypeExtensions
{
    private static Dictionary<string, CurrencyType> _currencyTypes = new Dictionary<string, CurrencyType>() {
        { "$", CurrencyType.RealMoney },
        { "coins", CurrencyType.GameMoney },
        { "group", CurrencyType.Group }
    };

    public static CurrencyType GetCurrencyType(this string typeString)
    {
        CurrencyType type;
        if (!CurrencyTypeExtensions._currencyTypes.TryGetValue(typeString.ToLower(), out type))
            type = CurrencyType.RealMoney;

        return type;
    }
}
