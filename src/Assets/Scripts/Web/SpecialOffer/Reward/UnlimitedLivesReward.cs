/// <summary>
/// Grants unlimited lives for its amount; the label is the amount followed by the localized
/// "min_key" text.
/// </summary>
public class UnlimitedLivesReward : BaseReward
{
    public UnlimitedLivesReward(int amount) : base(amount)
    {
    }

    public override void ReceiveReward()
    {
        MonoSingleton<GameController>.Instance.AddUnlimitedLives(_amount);
    }

    public override string GetUIText()
    {
        return _amount + Language.Get("min_key", "DailyRewards");
    }

    public override string GetUIPrefabName()
    {
        return string.Empty;
    }
}
