/// <summary>
/// A special offer product: its keys, rewards, US dollar price and offer version.
/// </summary>
public interface ISpecialOfferProduct
{
    string GetProductKey();

    string GetHistoryKey();

    string GetMobileStoreKey();

    string GetPreviousProductKey();

    RewardsList GetRewardList();

    float GetUSDPrice();

    int GetOfferVersion();
}
