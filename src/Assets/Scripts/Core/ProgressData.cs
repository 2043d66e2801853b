/*
 * Holds a player's saved progress as public serializable fields and gives typed access to its
 * currency list and booster arrays. The constructor seeds a fresh profile from settings: full
 * hearts, level 1, one zero counter per booster type and one entry per configured currency at its
 * start value. Currencies live in a list of structs, so every change replaces a whole entry found
 * by type. Lookups for types absent from the list read as 0, and updates to them are ignored,
 * except in SetAndAddCurrency, which appends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class ProgressData : BaseData
{
    [Serializable]
	public struct AchievementData
	{
		public AchievementId id;

		public bool complete;

		public int progress;

		public int rewards;

		public int notices;
	}

	[Serializable]
	public struct FbFriendGift
	{
		public string senderId;

		public string senderName;

		public int count;
	}

	[Serializable]
	public struct CurrencyData
	{
		public SoftCurrencyType type;

		public int value;
	}

	public int Hearts;

	public int Match3Level;

	public bool Match3LevelStarted;

	public bool WaitingForNextHeart;

	public int NextHeartRecoveryTime;

	public int CreateTime;

	public int SaveTime;

	public int WinningStreak;

	public int LosingStreak;

	public bool UsedMessegesEver;

	public bool FbRewardReceived;

	public bool IntroVideoWatched;

	public bool IntroFueWatched;

	public int InviteFriendsAttemtsCount;

	public int LastLevelWithInviteFriends;

	public int LastLevelWithFacebookReminder;

	public int FacebookReminderAttemtsCount;

	public int LevelsInRowWithOutFail;

	public List<AdditionalMatch3Data> additionalMatch3Levels = new List<AdditionalMatch3Data>();

	public int LastLevelCompleted;

	public int LastLevelStarted;

	public int LastEnterGameDay;

	public int LastDailyBonusDay;

	public int LastDailyBonusShowTime;

    public int LastUnlimitedLivesPeriod;

    public int LastUnlimitedLivesAddedTime;

	public List<string> ScheduledFUEs = new List<string>();

	public bool EverLoginToFacebook;

	public bool GiveFBGift;

	public List<string> Mails = new List<string>();

	public bool EverRatedUs;

	public int BuildNumber;

	public string syncValue;

	public int RewardChestTaked;

	public bool RewardChestInitialized;

	/// <summary>
	/// Counts per booster, indexed by the booster type's numeric value; the constructor sizes it to
	/// the number of BoosterType values.
	/// </summary>
	public int[] Boosters = new int[0];

	/// <summary>
	/// Indexed the same way as Boosters.
	/// </summary>
	public int[] BoostsUsedCounter = new int[0];

	public List<int> UnlockedPrelevelBoosters = new List<int>();

	public List<AchievementData> Achievements = new List<AchievementData>();

	public List<string> RecievedRewards = new List<string>();

	public List<CurrencyData> Currencys = new List<CurrencyData>();

	public ProgressData()
	{
		Hearts = ResourceManager.GetGameSettings().maxHearts;
		Match3Level = 1;
		BuildNumber = ResourceManager.GetGeneralSettings().GetBuildNumber();
		// Sizing by value count means each BoosterType's numeric value must be below that count
		// for GetBooster and AddBooster to index it.
		Boosters = new int[Enum.GetValues(typeof(BoosterType)).Length];
		BoostsUsedCounter = new int[Enum.GetValues(typeof(BoosterType)).Length];
		SaveTime = DateTimeUtils.GetCurrentTime();
		CreateTime = DateTimeUtils.GetCurrentTime();
		CurrencySettings currencySettings = ResourceManager.GetCurrencySettings();
		Currencys.Clear();
		// Replaces the list with one entry per configured currency, e.g. a Coins item with start
		// value 100 gives Coins == 100 in a new profile.
		foreach (CurrencySettings.CurrencySettingsItem item in currencySettings.availableCurrency)
		{
			Currencys.Add(new CurrencyData
			{
				type = item.type,
				value = item.startValue
			});
		}
		if (ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.LogWarning("smth wrong");
		}
	}

	public long LastSaveDate { get; set; }

	public void UpdateSyncValue()
	{
		// Unity's integer Range excludes the upper bound, so the text is any int except
		// int.MaxValue; each call yields a new value.
		syncValue = UnityEngine.Random.Range(int.MinValue, int.MaxValue).ToString();
	}

	public AdditionalMatch3Data GetMatch3Data(string key)
	{
		// Returns the first entry with that key, or null when none matches; the type is not
		// checked here.
		return additionalMatch3Levels.Find((AdditionalMatch3Data x) => x.key == key);
	}

	public AdditionalMatch3Data GetMatch3Data(string key, Match3Engine.Match3Type type)
	{
		return additionalMatch3Levels.Find((AdditionalMatch3Data x) => x.key == key && x.type == type);
	}

	public override void Update()
	{
	}

	public override void Apply()
	{
		base.Apply();
		for (int i = 0; i < Currencys.Count; i++)
		{
			SoftCurrencyType type = Currencys[i].type;
			CurrencySettings currencySettings = ResourceManager.GetCurrencySettings();
			// Only currencies whose settings entry has a sprite are written back; each write
			// passes the entry's own value, so SetAndAddCurrency replaces it with an equal one.
			if (currencySettings.availableCurrency.Find((CurrencySettings.CurrencySettingsItem x) => x.type == type).sprite != null)
			{
				SetAndAddCurrency(Currencys[i].value, Currencys[i].type);
			}
		}
		if (ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.LogWarning("smth wrong");
		}
	}

	public int Materials => GetCurrency(SoftCurrencyType.Materials);

	public int Stars => GetCurrency();

	public int Coins => GetCurrency(SoftCurrencyType.Coins);

	public int SavedCoins
	{
		get
		{
			// Calls Apply before reading, so every read of this property also runs BaseData's
			// Apply.
			Apply();
			return GetCurrency(SoftCurrencyType.Coins);
		}
	}

	public int[] GetBoosters()
	{
		return Boosters;
	}

	public bool HasAnyBooster()
	{
		// An empty array yields false.
		return Boosters.Any((int x) => x > 0);
	}

	public int GetBooster(BoosterType type)
	{
		return Boosters[(int)type];
	}

	public int AddBooster(BoosterType type, int value)
	{
		// Returns the new count, e.g. 2 plus 3 stores and returns 5; a negative value lowers it
		// with no floor at zero.
		return Boosters[(int)type] += value;
	}

	public bool HasCurrency(SoftCurrencyType type = SoftCurrencyType.Stars)
	{
		return Currencys.Exists((CurrencyData x) => x.type == type);
	}

	public int GetCurrency(SoftCurrencyType type = SoftCurrencyType.Stars)
	{
		// A missing type returns 0, the same as an empty balance; use HasCurrency to tell them
		// apart.
		int num = Currencys.FindIndex((CurrencyData x) => x.type == type);
		if (num != -1)
		{
			return Currencys[num].value;
		}
		return 0;
	}

	public void AddCurrency(int value, SoftCurrencyType type = SoftCurrencyType.Stars)
	{
		int num = Currencys.FindIndex((CurrencyData x) => x.type == type);
		if (num != -1)
		{
			// CurrencyData is a struct, so the list entry is replaced whole, e.g. Coins 100 with
			// value 25 becomes 125; a type not in the list stays absent.
			Currencys[num] = new CurrencyData
			{
				type = type,
				value = Currencys[num].value + value
			};
		}
	}

	public void SetCurrency(int value, SoftCurrencyType type = SoftCurrencyType.Stars)
	{
		int num = Currencys.FindIndex((CurrencyData x) => x.type == type);
		if (num != -1)
		{
			Currencys[num] = new CurrencyData
			{
				type = type,
				value = value
			};
		}
	}

	public void SetAndAddCurrency(int value, SoftCurrencyType type = SoftCurrencyType.Stars)
	{
		// Unlike SetCurrency, a type not yet in the list is appended, so afterwards an entry
		// always holds value.
		if (!HasCurrency(type))
		{
			Currencys.Add(new CurrencyData
			{
				type = type,
				value = value
			});
		}
		else
		{
			SetCurrency(value, type);
		}
	}

	public bool IsRewardRecieved(string id)
	{
		return RecievedRewards.Contains(id);
	}

	public void RewardRecieved(string id)
	{
		// Keeps each id at most once.
		if (!RecievedRewards.Contains(id))
		{
			RecievedRewards.Add(id);
		}
	}
}
