/*
 * Defines the base for offers built from server JSON: a static factory picks a concrete subclass
 * by currency type and segment count, then InitByJSON fills the shared eligibility fields.
 * IsAvailableOnLocation combines those fields with player state from GameController and the stored
 * IAP history to decide whether an offer may be shown. Expiry is cached in Expired. It is computed
 * once at load and updated only through CheckExpiredNow, so the flag reflects the last check
 * rather than the live clock. Subclasses supply Use and may override the text and availability
 * methods.
 */
using System.Linq;

using SimpleJSON;

using UnityEngine;
using System;

using Assets.Scripts.Core;

public abstract class SpecialOffer
{
	public string Id { get; private set; }
	public CurrencyType CurrencyType { get; private set; }
	public RewardsList RewardsList { get; private set; }
	public string AssetName { get; private set; }
	public SpecialOfferLocation LocationFlags { get; private set; }
	public int Percent { get; private set; }
	public int MinLevel { get; private set; }
	public bool OneTimePurchase { get; private set; }
	public int DaysWithoutPurchase { get; private set; }
	public int DaysWithoutPurchaseFromLaunch { get; private set; }
	public float WastedMoney { get; private set; }
	public int MinWastedMoney { get; private set; }
	public int MaxWastedMoney { get; private set; }
	public string PurchasedOffer { get; private set; }
	public int Priority { get; private set; }
	public int LastRecoveryTime { get; private set; }
	public int OfferVersion { get; private set; }
	public int StartTime { get; private set; }
	public int EndTime { get; private set; }
	public bool Expired { get; private set; }

	/// <summary>
	/// Returns null for any currency type other than Real, GameMoney or Group; AddOffersByJson
	/// skips such entries.
	/// </summary>
	public static SpecialOffer CreateSpecialOfferByJSON(JSONNode json)
	{
		CurrencyType currencyType = ((string)json["type"]).GetCurrencyType();

		switch (currencyType)
		{
			case CurrencyType.Real:

				// A Real offer with an empty segments array becomes a StoreSpecialOffer; one or
				// more segments selects AdvancedStoreSpecialOffer.
				var offer = json["segments"].Count <= 0 ? new StoreSpecialOffer() : new AdvancedStoreSpecialOffer();

				offer.InitByJSON(json);

				return offer;
			case CurrencyType.GameMoney:

				var gameOffer = new GameSpecialOffer();

				gameOffer.InitByJSON(json);

				return gameOffer;
			case CurrencyType.Group:

				var group = new CombinedSpecialOffer();

				group.InitByJSON(json);

				return group;
		}

		return null;
	}

	public virtual string GetLocalizedOldPriceText()
	{
		return "old";
	}

	public virtual string GetLocalizedNewPriceText()
	{
		return "new";
	}

	/// <summary>
	/// Returns the bare number with no percent sign, e.g. Percent 30 gives "30".
	/// </summary>
	public virtual string GetPercentText()
	{
		string percentText = Percent.ToString();
		return percentText;
	}
	/// <summary>
	/// The checks run in order and stop at the first failure: location bit, player level, money
	/// spent, days since purchase, required prior purchase, then the cached Expired flag. The
	/// location check is a flag test, so an offer flagged Bank matches a query of Garden | Bank.
	/// </summary>
	public virtual bool IsAvailableOnLocation(SpecialOfferLocation location)
	{
		if ((LocationFlags & location) == 0)
		{
            return false;
		}

		var GameController = MonoSingleton<GameController>.Instance;

		if (GameController.GetMatch3Level() < MinLevel)
		{
            return false;
		}

		if (!CheckWastedMoney())
		{
            return false;
		}
		if (!CheckDays())
		{
            return false;
		}
		if (!CheckPurchasedOffer())
		{
            return false;
		}
		if (Expired)
		{
            return false;
		}

		return true;
	}

    public bool IsTimedOffer()
    {
		// An EndTime of 0, which remains when the end value is missing or not a number, marks an
		// offer with no time limit.
		return EndTime > 0;
    }

	public int GetSecondsLeft()
	{
        // Goes negative once the end time has passed; it does not consult Expired.
        return EndTime - DateTimeUtils.GetCurrentTime(true);
	}

	/// <summary>
	/// Returns true only on the call where the offer first becomes expired. Once Expired is set,
	/// later calls return false, so UpdateTimedOffers reacts to each expiry once.
	/// </summary>
	public bool CheckExpiredNow()
	{
		bool expiredBefore = Expired;

		if (!expiredBefore)
		{
			RecalculateExpired();
			return Expired;
		}

		return false;
	}

	public bool CheckSOAvailableWithinCertainDays()
	{
		SpecialOfferSO offerSO = SpecialOffersController.GetSpecialOfferSO(this);

		return offerSO != null && offerSO.CheckAvailability();
	}

	public SpecialOfferSO GetOfferSO()
	{
		return SpecialOffersController.GetSpecialOfferSO(this);
	}

	/// <summary>
	/// A bound of 0 disables that side. Example: MinWastedMoney 10, MaxWastedMoney 50 and a
	/// rounded-up total of 60 fails the upper bound; with MaxWastedMoney 0 the same total passes.
	/// </summary>
	private bool CheckWastedMoney()
	{
		var storage = StorageController.Instance;

		if ((MinWastedMoney > 0 && storage.IAPHistory.GetTotalMoneySpentCeil() < MinWastedMoney) ||
		    (MaxWastedMoney > 0 && storage.IAPHistory.GetTotalMoneySpentCeil() > MaxWastedMoney))
		{
            return false;
		}

		return true;
	}

   /// <summary>
   /// The general threshold always applies. When DaysWithoutPurchaseFromLaunch is positive, the
   /// player must also not be a depositor and must reach that second threshold. Example: thresholds
   /// 3 and 7 with 5 days passes the first check but fails the second.
   /// </summary>
   private bool CheckDays()
   {
		var storage = StorageController.Instance;

		int daysWithoutPurchase = storage.IAPHistory.GetDaysWithoutPurchase();

		if (daysWithoutPurchase < DaysWithoutPurchase)
		{
            return false;
		}

		if (DaysWithoutPurchaseFromLaunch > 0)
		{
			if (storage.IAPHistory.IsDepositor())
			{
                return false;
			}
			if (daysWithoutPurchase < DaysWithoutPurchaseFromLaunch)
			{
                return false;
			}
		}

		return true;
   }

   /// <summary>
   /// A null or empty PurchasedOffer means no prerequisite. Otherwise the key is resolved through
   /// the IAP products storage, and the offer is eligible only once that product appears in the
   /// purchase history.
   /// </summary>
   private bool CheckPurchasedOffer()
   {
		if (string.IsNullOrEmpty(PurchasedOffer))
		{
			return true;
		}

		var iapController = IapController.Instance;
		var storage = StorageController.Instance;

		IAPProduct product = iapController.ProductsStorage.GetItemByProductKey(PurchasedOffer);

		return storage.IAPHistory.IsProductPurchased(product);

   }

   private void RecalculateExpired()
   {
		// Expired when an end time is set and it is not later than now, e.g. EndTime 100 at
		// current time 100 counts as expired.
		Expired = EndTime > 0 && !(EndTime > DateTimeUtils.GetCurrentTime(true));
   }


	/// <summary>
	/// Subclasses extend this, and the factory calls it right after construction.
	/// </summary>
	protected virtual void InitByJSON(JSONNode json)
	{
		Id = (string)json["id"];
		CurrencyType = ((string)json["type"]).GetCurrencyType();

		RewardsList = new RewardsList(json["rewards"].AsArray);

		AssetName = (string)json["asset"];

		// Every offer initialised here is placed in the Bank location regardless of the JSON.
		LocationFlags = SpecialOfferLocation.Bank;
		Percent = json["percent"].AsInt;
		MinLevel = json["lvl"].AsInt;

		OneTimePurchase = "one-time".Equals((string)json["purchase"]);

		DaysWithoutPurchase = json["mdwp"].AsInt;
		DaysWithoutPurchaseFromLaunch = json["dwpfl"].AsInt;
		OfferVersion = json["reset"].AsInt;

        WastedMoney = json["wastedMoney"].AsFloat;
		// MinWastedMoney reads the same wastedMoney key as WastedMoney, but as an int;
		// MaxWastedMoney comes from wastedMoneyTo.
		MinWastedMoney = json["wastedMoney"].AsInt;
		MaxWastedMoney = json["wastedMoneyTo"].AsInt;

		PurchasedOffer = (string)json["purchasedOffer"];
		Priority = json["priority"].AsInt;

		long start;

		// Start and end arrive as strings and are divided by 1000 with integer division before the
		// cast, e.g. "90500" becomes 90. A missing or non-numeric value leaves the field at 0.
		if (long.TryParse((string)json["start"], out start))
		{
			StartTime = (int)(start / 1000);
		}

		long end;

		if (long.TryParse((string)json["end"], out end))
		{
			EndTime = (int)(end / 1000);
		}

		// Expired is set here and afterwards only in CheckExpiredNow.
		RecalculateExpired();
	}

	public abstract void Use();
}
