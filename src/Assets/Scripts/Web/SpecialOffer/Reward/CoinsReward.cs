/// <summary>
/// Grants its amount as coins, credited to Source when set and to DefaultMailReward otherwise. It
/// is the only reward here with a nonzero coin value.
/// </summary>
public class CoinsReward : BaseReward
{
    public CurrencySource? Source { get; set; }

    public CoinsReward(int amount) : base(amount)
    {
    }

    public override void ReceiveReward()
    {
        MonoSingleton<GameController>.Instance.AddRewardCoins(_amount, Source != null ? Source.Value : CurrencySource.DefaultMailReward );
    }

    public override string GetUIPrefabName()
    {
        return "coins";
    }

    public override int GetCoinsValue()
    {
        return _amount;
    }
}
