/*
 * Grants a random number of coins from a range that starts fixed at the constructor amount and can
 * be widened by XML attributes.
 */
using System;
using System.Xml;

public class RandomCoinsReward : BaseReward
{
    int _minCoins;
    int _maxCoins;

    public RandomCoinsReward(int amount) : base(amount)
    {
        _minCoins = _maxCoins = amount;
    }

    public override string GetUIPrefabName()
    {
        throw new NotImplementedException();
    }

    public override void ReceiveReward()
    {
        // The integer Range excludes its maximum, so adding one makes maxcoins reachable: min 5,
        // max 10 yields 5 to 10.
        int resultCoins = UnityEngine.Random.Range(_minCoins, _maxCoins + 1);
        MonoSingleton<GameController>.Instance.AddRewardCoins(resultCoins, CurrencySource.None);
    }

    public override bool ReadAdditionalParamsFromXml(XmlReader subtree)
    {
        // A missing attribute converts to 0, replacing the constructor amount.
        _minCoins = Convert.ToInt32(subtree.GetAttribute("mincoins"));
        _maxCoins = Convert.ToInt32(subtree.GetAttribute("maxcoins"));
        return base.ReadAdditionalParamsFromXml(subtree);
    }
}
