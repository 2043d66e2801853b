/*
 * Holds per-offer presentation and timing settings as a ScriptableObject asset, which
 * SpecialOffersController.GetSpecialOfferSO loads by name. Its methods turn the stored names into
 * UI instances: the bank element comes from Resources under UI/SpecialOffers, while reward
 * elements, the popup and the sale notification come from the uibundle asset bundle.
 * CheckAvailability gates an offer by weekday and by the time since the last purchase of
 * productKey recorded in the IAP history. Alongside the settings asset sits the comparer that
 * orders offers by descending Priority.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using Facebook.Unity;

using Object = UnityEngine.Object;
using UnityEngine;
using DG.Tweening;
using System;

using Assets.Scripts.Core;

public class SpecialOfferSO : ScriptableObject
{
    /// <summary>
    /// Matched against IAP history items to find the last purchase, which starts the cooldown.
    /// </summary>
    public string productKey;

	public string popupName;
	public string newBankElement;

	public string titleTextKey;
	public string descriptionTextKey;
	public string buttonTextKey;
	public string soldOutButtonTextKey;
	public string percentTextKey;

    public string saleNotificationName;
    public string saleTextKey;

	public string rewardPrefabNameTemplate;
	public string newRewardPrefabNameTemplate;

	public Sprite titleIcon;

	[Tooltip("Время в секундах, через которое оффер снова появляется после покупки")]
    public int cooldown;

    /// <summary>
    /// When set, the offer is also blocked while the current day-of-month equals that of the last
    /// purchase.
    /// </summary>
    public bool availableOnlyOncePerDay;

    [Tooltip("Дни от 0 (вс) до 6 (сб)")]
    public int[] certainTriggerDays;

	/// <summary>
	/// Returns null when the resource is absent; GetNewBankOfferElement checks for that.
	/// </summary>
	public UINewBankOfferElement GetNewBankOfferPrefab()
	{
		string path = "UI/SpecialOffers/" + newBankElement;

		UINewBankOfferElement newBankOfferElement = ResourceManager.GetResource<UINewBankOfferElement>(path, string.Empty);

		return newBankOfferElement;
	}

	public UINewBankOfferElement GetNewBankOfferElement()
	{
		UINewBankOfferElement newBankOfferElement = GetNewBankOfferPrefab();

		if (newBankOfferElement == null)
		{
			Debug.LogError(string.Format("Offer UI {0} not found in resources", newBankElement));
			return null;
		}

		// A thematic variant, when the prefab provides one, is instantiated in place of the base
		// prefab.
		UINewBankOfferElement thematicNewBankOffer = newBankOfferElement.GetThematicPrefab();

		GameObject newBankElementPrefab = thematicNewBankOffer != null
			? thematicNewBankOffer.gameObject
			: newBankOfferElement.gameObject;

		UINewBankOfferElement bankElement = Instantiate(newBankElementPrefab).GetComponent<UINewBankOfferElement>();

		return bankElement;
	}

	public UISpecialOfferReward GetNewRewardPrefab (BaseReward reward)
	{
		// The template is a format string whose {0} receives the reward's UI prefab name.
		string prefebName = string.Format(newRewardPrefabNameTemplate, reward.GetUIPrefabNameSpecialOffers ());
		return MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>("uibundle", prefebName, true).GetComponent<UISpecialOfferReward>();
	}

	public UISpecialOfferReward GetNewRewardElement(BaseReward reward)
	{
		UISpecialOfferReward newBankOfferReward = Instantiate(GetNewRewardPrefab(reward).gameObject).GetComponent<UISpecialOfferReward>();

		// Asset references inside the fresh instance are loaded before it is returned.
		AssetReferenceUtils.LoadAssets(newBankOfferReward.gameObject);

		return newBankOfferReward;
	}

	public void ShowPopup(SpecialOffer specialOffer)
	{
		UIBaseSpecialOfferPopup offerPopup = GetSpecialOfferPopup();

		offerPopup.OpenWindow(specialOffer, this);
	}

	public void ShowNotificationItem(SpecialOffer specialOffer)
	{
		UIGameWindow gameUiWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");

        gameUiWindow.notificationsPanel.saleNotificationContainer.ShowNotification(specialOffer);
	}

    public UISaleNotificationElement GetNotificationElementPrefab()
    {
		GameObject itemObj = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>("uibundle", saleNotificationName, true);

        return itemObj.GetComponent<UISaleNotificationElement>();
    }

	public string GetLocalizedTitleText()
	{
        return Language.Get(titleTextKey, "SpecialOffers");
	}

	public string GetLocalizedDescriptionText()
	{
        return Language.Get(descriptionTextKey, "SpecialOffers");
	}

	public string GetLocalizedButtonText()
	{
		return Language.Get(buttonTextKey, "SpecialOffers");
	}

	public string GetLocalizedSoldOutButtonText()
	{
		return Language.Get(soldOutButtonTextKey, "SpecialOffers");
	}

	public string GetLocalizedPercentText()
	{
		return Language.Get(percentTextKey, "SpecialOffers");
	}

	public string GetLocalizedSaleText()
	{
		return Language.Get(saleTextKey, "SpecialOffers");
	}

	/// <summary>
	/// Needs a non-empty day list, so an offer with no trigger days is never a trigger-day offer,
	/// even though CheckAvailability allows it on any day.
	/// </summary>
	public bool IsTriggerDay()
	{
		return this.certainTriggerDays.Length > 0 && CheckAvailability();
	}

	public bool CheckAvailability()
	{
		return IsAvailableWithinCertainTriggerDays() && IsNotOnCooldown();
	}

    /// <summary>
    /// Returns the seconds until midnight of the current day, e.g. at 18:00:00 this is 24h minus
    /// 18h, which gives 21600.
    /// </summary>
    public int GetSecondsLeftWithinCertainTriggerDay()
    {
        var time = DateTimeUtils.UnixTimeToDateTime(DateTimeUtils.GetCurrentTime(true));

        TimeSpan untilDayEnds = (new TimeSpan(1, 0, 0, 0)) - (time.TimeOfDay);

		return (int)untilDayEnds.TotalSeconds;
    }

	/// <summary>
	/// No recorded purchase of productKey means no cooldown. Otherwise the seconds since the last
	/// purchase must reach cooldown, e.g. cooldown 3600 with a purchase 1000 seconds ago returns
	/// false.
	/// </summary>
	private bool IsNotOnCooldown()
	{
		IAPHistoryItem historyItem = StorageController.Instance.IAPHistory.Items
            .FirstOrDefault(item => item.ProductKey == productKey);

		if (historyItem == null)
		{
			return true;
		}

        //in seconds
		int currentUnixTime = DateTimeUtils.GetCurrentTime(true);

        DateTime currentTime = DateTimeUtils.UnixTimeToDateTime(currentUnixTime);

        DateTime purchaseTime = DateTimeUtils.UnixTimeToDateTime(historyItem.LastPurchaseUnixTime);

        if(availableOnlyOncePerDay)
        {
            // Only the day-of-month is compared, not the month or year.
            if(currentTime.Day == purchaseTime.Day)
            {
				return false;
            }
        }

		return currentUnixTime - historyItem.LastPurchaseUnixTime >= cooldown;
	}

	private bool IsAvailableWithinCertainTriggerDays()
	{
		// An empty list allows every day.
		if(certainTriggerDays.Length == 0)
		{
			return true;
		}

		DateTime cur = DateTimeUtils.UnixTimeToDateTime(DateTimeUtils.GetCurrentTime(true));

		// DayOfWeek casts to 0 for Sunday through 6 for Saturday, matching the values stored in
		// certainTriggerDays.
		return certainTriggerDays.Any(i => i == (int)cur.DayOfWeek);
	}

	/// <summary>
	/// The bundle prefab supplies the window id. If no window with that id is registered yet, the
	/// prefab is added as a child popup of GameUI, the registered instance is fetched by id and its
	/// asset references are loaded. Later calls reuse that instance.
	/// </summary>
	private UIBaseSpecialOfferPopup GetSpecialOfferPopup()
	{
		GameObject popupObject = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>("uibundle", popupName, true);
		UIBaseSpecialOfferPopup offerPopup = popupObject.GetComponent<UIBaseSpecialOfferPopup>();

		string popupId = offerPopup.nameId;

		if (!UIMainController.Instance.HasWindow(popupId))
		{
			UIGameWindow gameUiWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
			gameUiWindow.AddChildPopup(offerPopup.GetComponent<UIBaseWindow>());

			UIBaseSpecialOfferPopup newOfferPopup = UIMainController.Instance.GetWindow<UIBaseSpecialOfferPopup>(popupId);

			AssetReferenceUtils.LoadAssets(newOfferPopup.gameObject);

			return newOfferPopup;
		}

		return UIMainController.Instance.GetWindow<UIBaseSpecialOfferPopup>(popupId);
	}
}

public class SpecialOffersComparer : IComparer<SpecialOffer>
{
	/// <summary>
	/// Subtracting puts higher Priority first: x at 5 and y at 2 yields -3, so x sorts before y.
	/// </summary>
	public int Compare(SpecialOffer x, SpecialOffer y)
	{
		return y.Priority - x.Priority;
	}
}
