/*
 * Each IAnalyticsSystem call is forwarded to Unity Analytics as a custom event named after the
 * method through nameof, with its arguments packed into a dictionary keyed by string. Most enum
 * arguments are cast to int before sending, so the dashboard receives numbers rather than names.
 * The class keeps no state between calls. Only the level start and end methods read DebugMode from
 * ResourceManager's general settings and log locally before sending. Renaming a method renames the
 * event it sends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class UnityAnalyticsController : MonoBehaviour, IAnalyticsSystem
{
    public void CreateAccount() => Analytics.CustomEvent(nameof(CreateAccount));

    /// <summary>
    /// The social network type is sent as its integer value, so renumbering SNTypeEnum changes what
    /// earlier and later events mean.
    /// </summary>
    public void OnUserSNConnect(AnalyticsEnums.SNTypeEnum connectedSNType, string userId)
        => Analytics.CustomEvent(nameof(OnUserSNConnect), new Dictionary<string, object>
        {
            {"connectedSNType", (int)connectedSNType},
            {"connectedSNUserId", userId}
        });

    public void OnUserSNDisconnect() => Analytics.CustomEvent(nameof(OnUserSNDisconnect));

    public void OnUserRateApp(bool fromSettings, int level)
    {
        var parameters = new Dictionary<string, object>
    {
      {"levelId", level}
    };
        // Ratings made from settings go out under a separate event name,
        // OnUserRateAppFromSettings, with the same levelId parameter.
        if (fromSettings)
        {
            Analytics.CustomEvent(nameof(OnUserRateApp) + "FromSettings", parameters);
        }
        else
        {
            Analytics.CustomEvent(nameof(OnUserRateApp), parameters);
        }
    }

    public void OnUserInviteFriends() => Analytics.CustomEvent(nameof(OnUserInviteFriends));

    public void OnUserLivesAction(bool isSend, int amount)
        => Analytics.CustomEvent(nameof(OnUserLivesAction), new Dictionary<string, object>
        {
            {"isSend", isSend},
            {"amount", amount}
        });

    public void OnUserLivesReaction() => Analytics.CustomEvent(nameof(OnUserLivesReaction));

    public void OnPnReaction(bool pushTriggered, int pushType, int pushMessageId)
        => Analytics.CustomEvent(nameof(OnPnReaction), new Dictionary<string, object>
        {
            {"pushTriggered", pushTriggered},
            {"pushType", pushType},
            {"pushMessageId", pushMessageId}
        });

    public void SetUserPnToken(string pnToken)
    {
        // The UNDEFINED value is overwritten on the next line, so pnType is always the integer
        // value of GCM whatever token is passed.
        var currentPushType = AnalyticsEnums.PnType.UNDEFINED;
        currentPushType = AnalyticsEnums.PnType.GCM;
        Analytics.CustomEvent(nameof(SetUserPnToken), new Dictionary<string, object>
    {
      {
        "pnType",
        (int) currentPushType
      },
      {
        "pnToken",
        pnToken
      }
    });
    }

    /// <summary>
    /// snType is cast to int, and the auth token string is sent unchanged as a parameter.
    /// </summary>
    public void SocialLogin(AnalyticsEnums.SnType connectedSNType, string authToken)
        => Analytics.CustomEvent(nameof(SocialLogin), new Dictionary<string, object>
    {
      {
        "snType",
        (int) connectedSNType
      },
      {
        "authToken",
        authToken
      }
    });

    public void OnSubscribe(AnalyticsEnums.SnType snType)
        => Analytics.CustomEvent(nameof(OnSubscribe), new Dictionary<string, object>
    {
      {
        "snType",
        (int) snType
      }
    });

    public void OnItemPurchased(string itemName, float itemPrice, int levelId, bool hardCurrency,
        int coinsAfterBuy)
        => Analytics.CustomEvent(nameof(OnItemPurchased), new Dictionary<string, object>
    {
      {"itemName", itemName},
      {"itemPrice", itemPrice},
      {"levelId", levelId},
      {"hardCurrency", hardCurrency},
      {"coinsAfterBuy", coinsAfterBuy}
    });

    /// <summary>
    /// The receipt and the testing flag are passed through unchanged next to the purchase details,
    /// under a separate event from OnItemPurchased.
    /// </summary>
    public void OnItemPurchasedWithValidation(AnalyticsEnums.SNTypeEnum snType, bool testing,
        string receipt, string itemName,
        float itemPrice, int levelId) =>
        Analytics.CustomEvent(nameof(OnItemPurchasedWithValidation),
        new Dictionary<string, object>
        {
          {"snType", (int) snType},
          {"testing", testing},
          {"receipt", receipt},
          {"itemName", itemName},
          {"itemPrice", itemPrice},
          {"levelId", levelId}
        });

    /// <summary>
    /// Unlike the other methods, type and result are put into the dictionary as enum values rather
    /// than cast to int.
    /// </summary>
    public void OnRewardedVideo(PlayType type, ShowResult result) =>
        Analytics.CustomEvent(nameof(OnRewardedVideo),
        new Dictionary<string, object>
    {
      {"type", type},
      {"result", result}
    });

    public void OnLevelStart(int levelId)
    {
        // The settings are fetched on every call, and the local log is written before the event is
        // sent.
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.LogFormat("{0} {1}", nameof(OnLevelStart), levelId);
        }
        Analytics.CustomEvent(nameof(OnLevelStart), new Dictionary<string, object>
    {
      {"levelId", levelId}
    });
    }

    public void OnLevelEnd(int levelId, bool won, int movesLeft, int duration)
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.LogFormat("{0} {1} {2} {3} {4}", nameof(OnLevelEnd), levelId, won, movesLeft,
              duration);
        }
        Analytics.CustomEvent(nameof(OnLevelEnd), new Dictionary<string, object>
    {
      {"levelId", levelId},
      {"won", won},
      {"movesLeft", movesLeft},
      {"duration", duration}
    });
    }

    /// <summary>
    /// This overload sends the same OnLevelEnd event name as the four-argument one, so the two
    /// arrive as one event and differ only by the extra avg, fuuu and nwa keys. Its debug log
    /// prints only the first four values.
    /// </summary>
    public void OnLevelEnd(int levelId, bool won, int movesLeft, int duration, int avg, int fuuu,
        bool nwa)
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.LogFormat("{0} {1} {2} {3} {4}", nameof(OnLevelEnd), levelId, won, movesLeft,
              duration);
        }
        Analytics.CustomEvent(nameof(OnLevelEnd), new Dictionary<string, object>
    {
      {"levelId", levelId},
      {"won", won},
      {"movesLeft", movesLeft},
      {"duration", duration},
      {"avg", avg},
      {"fuuu", fuuu},
      {"nwa", nwa}
    });
    }

    /// <summary>
    /// All eight profile values go into a single UpdateUserInfo event rather than one event per
    /// value.
    /// </summary>
    public void UpdateUserInfo(string imageUrl, string name, string email, int score, int lives,
        int softCurrency, int hardCurrency,
        int energy)
        => Analytics.CustomEvent(nameof(UpdateUserInfo),
        new Dictionary<string, object>
    {
      {"imageUrl", imageUrl},
      {"name", name},
      {"email", email},
      {"score", score},
      {"lives", lives},
      {"softCurrency", softCurrency},
      {"hardCurrency", hardCurrency},
      {"energy", energy}
    });

    public void OnItemUsed(string itemName, int levelId, int beforeUsingCount)
        => Analytics.CustomEvent(nameof(OnItemUsed), new Dictionary<string, object>
    {
      {"itemName", itemName},
      {"levelId", levelId},
      {"beforeUsingCount", beforeUsingCount}
    });

    /// <summary>
    /// The bonus type is cast to int and stored under the key "type", not "bonusType".
    /// </summary>
    public void InsertUserBonus(AnalyticsEnums.BonusType bonusType, int amount, string description)
        => Analytics.CustomEvent(nameof(InsertUserBonus), new Dictionary<string, object>
    {
      {"type", (int) bonusType},
      {"amount", amount},
      {"description", description}
    });

    public void InsertUserCheat(string description) =>
        Analytics.CustomEvent(nameof(InsertUserCheat),
        new Dictionary<string, object>
    {
      {"description", description}
    });

    public void OnQuestCompleted(string questId) => Analytics.CustomEvent(nameof(OnQuestCompleted),
        new Dictionary<string, object>
    {
      {"questId", questId }
    });

    /// <summary>
    /// Both times and the coins spent are sent as given, and no difference between the two times is
    /// computed here.
    /// </summary>
    public void OnBuildUpSpeed(string questId, int timeTotal, int timeWhenSpeedUpHappened,
        int coinsSpent) => Analytics.CustomEvent(nameof(OnBuildUpSpeed), new Dictionary<string, object>
    {
      {"questId", questId },
      {"timeTotal", timeTotal},
      {"timeWhenSpeedUpHappened", timeWhenSpeedUpHappened},
      {"coinsSpent", coinsSpent}
    });

    public void OnBuildingCustomized(string buildingId, string skinId)
        => Analytics.CustomEvent(nameof(OnBuildingCustomized), new Dictionary<string, object>
    {
      {"buildingId", buildingId},
      {"skinId", skinId}
    });

    /// <summary>
    /// The three business events share the single key businessId and differ only by event name.
    /// </summary>
    public void OnBusinessBuy(string businessId) => Analytics.CustomEvent(nameof(OnBusinessBuy),
        new Dictionary<string, object>
    {
      {"businessId", businessId}
    });

    public void OnBusinessBuild(string businessId) => Analytics.CustomEvent(nameof(OnBusinessBuild),
        new Dictionary<string, object>
    {
      {"businessId", businessId}
    });

    public void OnBusinessAction(string businessId) => Analytics.CustomEvent(nameof(OnBusinessAction),
        new Dictionary<string, object>
    {
      {"businessId", businessId}
    });
}
