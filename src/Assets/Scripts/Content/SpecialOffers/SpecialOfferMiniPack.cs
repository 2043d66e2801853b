/*
 * Builds offer mini packs from JSON. Only the Real currency type yields a concrete
 * StoreSpecialOfferMiniPack, and every other type gives null. The version number is supplied by
 * the caller rather than read from the pack's own JSON.
 */
using System;
using SimpleJSON;

public abstract class SpecialOfferMiniPack
{
	public CurrencyType CurrencyType { get; set; }
	public RewardsList RewardsList { get; set; }
	public int Percent { get; set; }
	public int OfferVersion { get; set; }

	public static SpecialOfferMiniPack CreateSpecialOfferByJSON(JSONNode json, int offerVersion)
	{
		CurrencyType currencyType = ((string)json["type"]).GetCurrencyType();

		switch (currencyType)
		{
			case CurrencyType.Real:

				var offer = new StoreSpecialOfferMiniPack();

				offer.InitByJSON(json, offerVersion);

				return offer;
		}

		return null;
	}

	public virtual bool IsInitialized()
	{
		return true;
	}

	public virtual string GetLocalizedOldPriceText()
	{
		return "old";
	}

	public virtual string GetLocalizedNewPriceText()
	{
		return "new";
	}

	public virtual string GetPercentText()
	{
		// Appends a percent sign, e.g. Percent 25 gives "25%".
		return string.Format("{0}%", Percent);
	}

	protected virtual void InitByJSON(JSONNode json, int offerVersion)
	{
		CurrencyType = ((string)json["type"]).GetCurrencyType();

		RewardsList = new RewardsList(json["rewards"].AsArray);
		// Convert.ToInt32 gives 0 for a null string but throws on text that is not an integer.
		Percent = Convert.ToInt32((string)json["percent"]);
		OfferVersion = offerVersion;
	}

	public abstract void Use();

	public abstract bool IsSoldOut();
}
