/// <summary>
/// Grants some count of one booster type. Its prefab name is the lowercased type name, with
/// "booster_" in front for special offers, and its label is "x" plus the amount, for example "x3".
/// </summary>
public class BoosterReward : BaseReward
{
    BoosterType _boosterType;

    public BoosterReward(BoosterType boosterType, int amount) : base(amount)
    {
        _boosterType = boosterType;
    }

    public BoosterType BoosterType
    {
        get { return _boosterType; }
    }

    public override void ReceiveReward()
    {
        MonoSingleton<GameController>.Instance.AddBooster(BoosterType, _amount, CurrencySource.None);
    }

    public override string GetUIPrefabName()
    {
        return BoosterType.ToString().ToLower();
    }

    public override string GetUIPrefabNameSpecialOffers()
    {
        return "booster_" + BoosterType.ToString().ToLower();
    }

    public override string GetUIText()
    {
        return "x" + _amount;
    }
}
