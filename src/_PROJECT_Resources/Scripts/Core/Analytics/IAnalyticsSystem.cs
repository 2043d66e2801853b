// An analytics service that AnalyticsController finds among the components of its game object.
public interface IAnalyticsSystem
{
    void CreateAccount();

    void OnUserInviteFriends();

    /// <summary>
    /// AnalyticsController passes the match-3 level as score, stars as hardCurrency, an empty email
    /// and 0 energy.
    /// </summary>
    void UpdateUserInfo(string imageUrl, string name, string email, int score, int lives, int softCurrency, int hardCurrency, int energy);

    /// <summary>
    /// AnalyticsController always passes hardCurrency false, along with the coin count read when it
    /// calls.
    /// </summary>
    void OnItemPurchased(string itemName, float itemPrice, int levelId, bool hardCurrency, int coinsAfterBuy);

    /// <summary>
    /// movesLeft is 0 for a lost level.
    /// </summary>
    void OnLevelEnd(int levelId, bool won, int movesLeft, int duration);

    void OnQuestCompleted(string questId);

    void OnBuildUpSpeed(string questId, int timeTotal, int timeWhenSpeedUpHappened, int coinsSpent);

    void OnBusinessBuy(string businessId);

    void OnBusinessBuild(string businessId);

    void OnBusinessAction(string businessId);
}
