/*
 * Game-wide tuning asset: lives, prices, reminder thresholds, boosters, deals, speed-up tiers,
 * seasonal skins and visual limits. Its lookup methods scan the serialized arrays linearly and
 * return fixed fallbacks when nothing matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameSettings : ScriptableObject
{
	public string BundlesPostfixHD = "";
	public string BundlesPostfixSD = "sd";
    public int maxHearts;
    public int playableLevelsLimit;
    public int oneHeartPrice;
    public int heartRecoveryTime;
    public int inviteFriendsMinLevel;
    public int levels_between_invite_friends;
    public int max_display_attempts_invite_friends;
    public int starsToCoinsPrice = 1000;
    public int facebook_login_reward_coins;
    public int facebook_reminder_min_level;
    public int levels_between_facebook_reminder;
    public int max_display_attempts_facebook_reminder;
    public int facebook_reminder_button_lifetime;
    public string fueRecustomizationName;
    public int fueRecustomizationMatch3Level;
    public string fueRecustomizationBuildingName;
    public string fueHistoryPhotosName;
    public int fueHistoryPhotosMatch3Level;
    public int[] rewardDays;
    public int[] rewardNDays;
    public BoosterSettings[] boosterSettings;
    public DealForFail[] failDeals;
    public int lostLizardDealPrice;
    public SpeedUpPrice[] speedUpPrices;
    public List<TematicGameSkin> TematicGameSkins = new List<TematicGameSkin>();
    public Color[] tileColors;
    public List<Vector2> ChapterCameraLimits = new List<Vector2>();

    public int StarsToCoinsPrice
    {
        get { return starsToCoinsPrice; }
    }

    [System.Serializable]
    public struct BoosterSettings
    {
        public BoosterType type;
        public int coins;
        public int minMatch3Level;
        public bool showUnlockPopup;
    }

    [System.Serializable]
    public struct DealForFail
    {
        public int PackageIndex;
        public int BombLineCount;
        public int BombCrossCount;
        public int TornadoCount;
        public int LassoCount;
        public int price;
        public float time;
        public int moves;
    }

    [System.Serializable]
    public struct SpeedUpPrice
    {
        public int timeLeft;
        public int priceValue;
    }
    
    [System.Serializable]
    public struct TematicGameSkin
    {
        public string skinName;
        public int StartSkinDay;
        public int StartSkinMonth;
        public int TematicGameSkinDuration;
    }
    
    public int GetBoosterPrice(BoosterType type)
    {
        // Returns the coins of the first entry for the type; a type with no entry costs 9999.
        for (int i = 0; i < boosterSettings.Length; i++)
        {
            if (boosterSettings[i].type == type)
            {
                return boosterSettings[i].coins;
            }
        }

        return 9999;
    }
    
    public int GetBoosterMinMatch3Level(BoosterType type)
    {
        // Returns the first matching entry's level; a type with no entry yields 0.
        for (int i = 0; i < boosterSettings.Length; i++)
        {
            if (boosterSettings[i].type == type)
            {
                return boosterSettings[i].minMatch3Level;
            }
        }

        return 0;
    }
    
    public bool IsNewBoosterUnlocked(int currentLevel, out BoosterType type)
    {
        // Reports the first entry flagged for an unlock popup whose minimum level equals
        // currentLevel exactly, so the popup appears only on that level.
        for (int i = 0; i < boosterSettings.Length; i++)
        {
            if(boosterSettings[i].showUnlockPopup && boosterSettings[i].minMatch3Level == currentLevel)
            {
                type = boosterSettings[i].type;
                
                return true;
            }
        }

        // The out parameter must be assigned, so Lightning comes back alongside false; callers
        // should read type only when the method returns true.
        type = BoosterType.Lightning;
        return false;
    }
    
    public int GetSpeedUpPrice(int timeLeft)
    {
        // Returns the price of the first entry whose threshold is at or below timeLeft, so entries
        // must be ordered by descending threshold. For example, with {3600:50, 600:20} and
        // timeLeft 1000, the 3600 tier fails and the 600 tier gives 20. A timeLeft below every
        // threshold gives 0.
        for (int i = 0; i < speedUpPrices.Length; i++)
        {
            if (timeLeft >= speedUpPrices[i].timeLeft)
            {
                return speedUpPrices[i].priceValue;
            }
        }

        return 0;
    }
    
    public string GetCurrentTematicSkinName()
    {
	    if (TematicGameSkins.Count == 0)
		    return string.Empty;
	    
	    foreach (var tematicGameSkin in TematicGameSkins)
	    {
		    // Entries with a zero month or day are skipped as unset.
		    if (tematicGameSkin.StartSkinMonth == 0 || tematicGameSkin.StartSkinDay == 0)
			    continue;
		    
		    // The start is built at midnight on that day of the current year, so an impossible
		    // date such as 31 February throws ArgumentOutOfRangeException. A skin window is never
		    // carried over from the previous year: on 2 January, an entry starting 31 December is
		    // checked against the coming 31 December and does not match.
		    var skinStartDay = DateTimeUtils.DateTimeToUnixTime(new System.DateTime(System.DateTime.Now.Year, tematicGameSkin.StartSkinMonth, tematicGameSkin.StartSkinDay));
			
			var now = DateTimeUtils.GetCurrentTime(true);
			// The duration is added directly to the Unix timestamp, so it is in the same unit that
			// DateTimeUtils uses. The first active entry wins.
			if (skinStartDay <= now &&
			    skinStartDay + tematicGameSkin.TematicGameSkinDuration >= now)
			{
				return tematicGameSkin.skinName;
			}
	    }

	    return string.Empty;
    }
}
