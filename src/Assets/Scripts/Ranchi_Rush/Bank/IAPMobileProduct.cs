/*
 * Wraps a purchasable product for the mobile stores, adding its Google Play and iOS store ids, a
 * Unity Purchasing product type and the live store product once one is attached. Price and
 * currency come from that store product when it is present. Otherwise they fall back to the base
 * class's fixed USD values.
 */
using SimpleJSON;
using UnityEngine;


public class IAPMobileProduct : IAPProduct
{
	public IAPMobileProduct(JSONNode jsonClass) : base(jsonClass)
	{
		GPKey = (string)jsonClass["gpProductId"];
		IOSKey = (string)jsonClass["iosProductId"];

		string tmpProductTypeStr = (string)jsonClass["productType"];
		// A missing or unrecognised productType string matches no case, so ProductType keeps the
		// enum's default value.
		switch (tmpProductTypeStr)
		{
			case "consumable":
				ProductType = UnityEngine.Purchasing.ProductType.Consumable;
				break;
			case "nonconsumable":
				ProductType = UnityEngine.Purchasing.ProductType.NonConsumable;
				break;
			case "subscription":
				ProductType = UnityEngine.Purchasing.ProductType.Subscription;
				break;
		}
		if (ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log(string.Format("key: '{0}' gpId: '{1}'", Key, GPKey));
		}
	}

	/// <summary>
	/// Special offers carry only a single store key, stored as the Google Play key, so IOSKey stays
	/// null and the type is always Consumable.
	/// </summary>
	public IAPMobileProduct(ISpecialOfferProduct specialOfferProduct) : base(specialOfferProduct)
	{
		GPKey = specialOfferProduct.GetMobileStoreKey();
		ProductType = UnityEngine.Purchasing.ProductType.Consumable;
	}
	
	public string GPKey { get; private set; }
	public string IOSKey { get; private set; }
	public UnityEngine.Purchasing.ProductType ProductType { get; private set; }
	/// <summary>
	/// Null until the store reports this product as available to purchase, and IsProductInitialized
	/// checks exactly this.
	/// </summary>
	public UnityEngine.Purchasing.Product MobileProductData { get; set; }

	public override bool IsProductInitialized()
	{
		return MobileProductData != null;
	}

	public override string GetPrice()
	{
		if (IsProductInitialized())
		{
			// The store's localized decimal price is used as is, so the result is in the store's
			// currency rather than USD.
			return MobileProductData.metadata.localizedPrice.ToString();
		}

		return base.GetPrice();
	}

	public override string GetCurrency()
	{
		if (IsProductInitialized())
		{
			return MobileProductData.metadata.isoCurrencyCode;
		}
        return base.GetCurrency();
	}
}
