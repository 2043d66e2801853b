/*
 * Fans each tracking call out to every IAnalyticsSystem collected in Init; before Init the list is
 * empty and calls do nothing. Purchase calls build an item name and go through TrackItemPurchased,
 * which adds the current level and coin count. Level and Coins are read from GameController when
 * each call runs.
 */
using UnityEngine;

// The game's events for the analytics services (IAnalyticsSystem components, such as UnityAnalyticsController) on its game object.
public class AnalyticsController : MonoSingleton<AnalyticsController>
{
    private const string KEY_ACCOUNT_CREATED = "AnalyticsAccountCreated";

    private IAnalyticsSystem[] _systems = new IAnalyticsSystem[0];

    protected override void Init()
    {
        base.Init();
        // Only components on this same object are found, not those on its children.
        _systems = GetComponents<IAnalyticsSystem>();
    }

    private int Level
    {
        get { return GameController.Instance.GetMatch3Level(); }
    }

    private int Coins
    {
        get { return GameController.Instance.GetCurrency(SoftCurrencyType.Coins); }
    }

    public void TrackGameEnter()
    {
        // GetInt gives 0 for a missing key, so the first call on a device creates the account and
        // later calls return early. The flag is set before the systems are called.
        if (PlayerPrefs.GetInt(KEY_ACCOUNT_CREATED) > 0)
        {
            return;
        }
        PlayerPrefs.SetInt(KEY_ACCOUNT_CREATED, 1);
        foreach (var system in _systems)
        {
            system.CreateAccount();
        }
    }

    public void UpdateUserInfo()
    {
        var game = GameController.Instance;
        // When the player is not logged in to Facebook, or no data is found for the id, the
        // picture and name are sent empty.
        var user = FacebookActions.IsFacebookLoggedIn() ? FacebookActions.GetUserDataById(FacebookActions.GetUserId()) : null;
        foreach (var system in _systems)
        {
            // Email is always empty and energy is always 0. The match-3 level goes in as score,
            // coins as soft currency and stars as hard currency.
            system.UpdateUserInfo(user == null ? string.Empty : user.PictureUrl, user == null ? string.Empty : user.Name, string.Empty,
                Level, game.GetHearts(), Coins, game.GetCurrency(SoftCurrencyType.Stars), 0);
        }
    }

    public void TrackFriendsInvite()
    {
        foreach (var system in _systems)
        {
            system.OnUserInviteFriends();
        }
    }

    public void TrackLevelCompleted(int level, int moves, int playTime)
    {
        foreach (var system in _systems)
        {
            system.OnLevelEnd(level, true, moves, playTime);
        }
    }

    public void TrackLevelFailed(int level, int playTime)
    {
        foreach (var system in _systems)
        {
            // A failed level reports 0 moves left.
            system.OnLevelEnd(level, false, 0, playTime);
        }
    }

    public void TrackQuestCompleted(string questId)
    {
        foreach (var system in _systems)
        {
            system.OnQuestCompleted(questId);
        }
    }

    public void TrackBuildingSpeedUp(string questId, int timeTotal, int timeWhenSpeedUpHappened, int coinsSpent)
    {
        foreach (var system in _systems)
        {
            system.OnBuildUpSpeed(questId, timeTotal, timeWhenSpeedUpHappened, coinsSpent);
        }
    }

    public void TrackBusinessBuy(string businessId)
    {
        foreach (var system in _systems)
        {
            system.OnBusinessBuy(businessId);
        }
    }

    public void TrackBusinessBuild(string businessId)
    {
        foreach (var system in _systems)
        {
            system.OnBusinessBuild(businessId);
        }
    }

    public void TrackBusinessAction(string businessId)
    {
        foreach (var system in _systems)
        {
            system.OnBusinessAction(businessId);
        }
    }

    public void TrackBuyPowerUp(BoosterType boosterType, int price, bool fromMatch3)
    {
        // Uses the booster's enum name, prefixed with "match3_" when bought in match-3: booster X
        // gives "match3_X" there and "X" elsewhere.
        TrackItemPurchased((fromMatch3 ? "match3_" : string.Empty) + boosterType, price);
    }

    public void TrackLivesRefillForCoins(int price)
    {
        TrackItemPurchased("lives_refill", price);
    }

    public void TrackUseTurnsRefill(int packageIndex, int price)
    {
        // Package index 2 gives "turns_refill_2".
        TrackItemPurchased("turns_refill_" + packageIndex, price);
    }

    public void TrackUseReturnLizard(int price)
    {
        TrackItemPurchased("return_lizard", price);
    }

    public void TrackSpecialOfferPurchase(GameSpecialOffer offer)
    {
        TrackItemPurchased(offer.Id, offer.Price);
    }

    private void TrackItemPurchased(string itemName, int price)
    {
        foreach (var system in _systems)
        {
            // Price is passed as a float and hardCurrency is always false. Coins is read now, so
            // it is the balance after buying only if the caller tracks after spending.
            system.OnItemPurchased(itemName, price, Level, false, Coins);
        }
    }
}
