/*
 * Is the base for rewards that hold an amount and grant it in ReceiveReward. CreateRewardByType
 * maps a reward type to a concrete class: every booster type goes to BoosterReward and unlisted
 * types go to CoinsReward. The virtual hooks have defaults: no coin value, the plain prefab name
 * for special offers, an amount label, and XML reading that does nothing and returns true.
 */
using System.Xml;

public abstract class BaseReward
{
    /// <summary>
    /// Set once at construction; the parameterless constructor gives 0.
    /// </summary>
    protected int _amount;

    public BaseReward() : this(0)
    {

    }

    public BaseReward(int amount)
    {
        _amount = amount;
    }

    public int GetAmount()
    {
        return _amount;
    }

    public abstract void ReceiveReward();
    
    public abstract string GetUIPrefabName();

    public static BaseReward CreateRewardByType(RewardType rewardType, int amount)
    {
        switch (rewardType)
        {
            case RewardType.Coins:
                return new CoinsReward(amount);
            case RewardType.BoosterBombLine:
                return new BoosterReward(BoosterType.Bomb_line, amount);
            case RewardType.BoosterBombCross:
                return new BoosterReward(BoosterType.Bomb_Cross, amount);
            case RewardType.BoosterTornado:
                return new BoosterReward(BoosterType.Tornado, amount);
            case RewardType.BoosterLasso:
                return new BoosterReward(BoosterType.Lasso, amount);
            case RewardType.BoosterMowingMachine:
                return new BoosterReward(BoosterType.MowingMachine, amount);
            case RewardType.BoosterBull:
                return new BoosterReward(BoosterType.Bull, amount);
            case RewardType.BoosterMole:
                return new BoosterReward(BoosterType.Mole, amount);
            case RewardType.BoosterMill:
                return new BoosterReward(BoosterType.Mill, amount);
            case RewardType.LivesRefill:
                return new LivesRefillReward(amount);
            case RewardType.OneLiveRefill:
                return new OneLiveRefillReward(amount);
            case RewardType.RandomCoins:
                // The random reward gets this amount, but its coin range comes later from XML.
                return new RandomCoinsReward(amount);
            case RewardType.UnlimitedLives:
                return new UnlimitedLivesReward(amount);
            // Any type not listed above becomes a coins reward with the same amount.
            default:
                return new CoinsReward(amount);
        }
    }

    public virtual int GetCoinsValue()
    {
        return 0;
    }

    public virtual string GetUIPrefabNameSpecialOffers()
    {
        return GetUIPrefabName();
    }

    public virtual string GetUIText()
    {
        // An amount of 0 or 1 shows empty text, and 5 shows "5".
        return _amount <= 1 ? string.Empty : _amount.ToString();
    }

    public virtual bool ReadAdditionalParamsFromXml(XmlReader subtree)
    {
        return true;
    }

    public virtual bool IsReceivableFromDCh()
    {
        return true;
    }
}
