/// <summary>
/// When received, adds its amount in hearts with no currency source; its prefab name is
/// "oneliverefill".
/// </summary>
public class OneLiveRefillReward : BaseReward
{
    public OneLiveRefillReward(int amount) : base(amount)
    {
    }

    public override string GetUIPrefabName()
    {
        return "oneliverefill";
    }

    public override void ReceiveReward()
    {
        MonoSingleton<GameController>.Instance.AddHearts(GetAmount(), CurrencySource.None);
    }
}
