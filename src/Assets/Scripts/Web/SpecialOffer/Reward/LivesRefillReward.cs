/// <summary>
/// When received, refills hearts through RefillHearts; its prefab name is "lives_refill".
/// </summary>
public class LivesRefillReward : BaseReward
{
    public LivesRefillReward(int amount) : base(amount)
    {
    }

    public override void ReceiveReward()
    {
        MonoSingleton<GameController>.Instance.RefillHearts();
    }

    public override string GetUIPrefabName()
    {
        return "lives_refill";
    }
}
