/*
 * Owns the loaded special offers: the constructor requests them from the server, and
 * OnGotSpecialOffers parses the reply into dictionaries of offers and segments keyed by id. Until
 * that parse runs, _specialOffers is null and most public queries return null, false or nothing.
 * Offers are chosen by filtering with IsAvailableOnLocation, keeping only those at the highest
 * Priority and picking one at random. That choice drives both the bank popup and the sale
 * notification in the GameUI window. UpdateTimedOffers is polled to detect offers whose end time
 * passes; it refreshes the notification and notifies active windows.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using DG.Tweening;
using SimpleJSON;

using UnityEngine;
using UnityEngine.SceneManagement;
using System;

using Assets.Scripts.Core;
using Assets.Scripts.Server;
using Assets.Scripts.Utilities;

public class SpecialOffersController
{
	/// <summary>
	/// One event args instance is reused for every expiry notification.
	/// </summary>
	private readonly UIEventsArgs _cachedUIEventAtgs = new UIEventsArgs
	{
		eventType = UIEventType.OffersExpired
	};

	private IComparer<SpecialOffer> _comparer = new SpecialOffersComparer();

	private Dictionary<string, SpecialOffer> _specialOffers;
	/// <summary>
	/// While this is true, as set by ReportSpecialOfferWindowStateChange, no sale notification is
	/// shown.
	/// </summary>
	private bool _isOfferShownOnDefaultLocation;

	/// <summary>
	/// A snapshot of offers with an end time, built once after parsing; offers without one are
	/// never checked for expiry.
	/// </summary>
	private SpecialOffer[] _timedOffersArray;

	private Dictionary<string, OfferSegment>  _segments;

	/// <summary>
	/// Keeps the automatic bank popup after loading from opening more than once for this
	/// controller.
	/// </summary>
	private bool _bankPopupOpenedOnce;

	public SpecialOffersController()
	{
		var server = MonoSingleton<Server>.Instance;

		server.GetSpecialOffers(OnGotSpecialOffers);
	}

	public bool IsOffersReceived()
	{
		return _specialOffers != null;
	}

	public SpecialOffer GetByKey(string key)
	{
		// Throws KeyNotFoundException for an unknown key.
		return _specialOffers[key];
	}

	public OfferSegment GetSegmentById(string id)
	{
		// Returns null for an unknown id.
		return !_segments.ContainsKey(id) ? null : _segments[id];
	}

	/// <summary>
	/// Hides the current sale notification when no offer could be shown, so a stale or expired one
	/// does not stay visible.
	/// </summary>
	public void UpdateSpecialOfferNotificationOnDefaultLocation()
	{
        bool isShown = TryShowRandomSpecialOfferOnLocation();

		if (!isShown)
		{
			UIGameWindow gameUiWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");

			if (gameUiWindow != null)
			{
                gameUiWindow.notificationsPanel.saleNotificationContainer.HideNotification();
			}
		}
	}
	/// <summary>
	/// The chosen offer is only passed on; ShowSpecialOffer opens the bank popup rather than an
	/// offer-specific window.
	/// </summary>
	public void ShowRandomSpecialOffer(SpecialOfferLocation location)
	{
        if (_specialOffers == null)
		{
			return;
		}

		SpecialOffer randomSpecialOfferForLocation = GetOfferWithHighestPriority(location);

		if (randomSpecialOfferForLocation != null)
		{
			ShowSpecialOffer(randomSpecialOfferForLocation);
		}
	}

    /// <summary>
    /// Immediate mode opens BankPopup now and records a view only if the window exists. Deferred
    /// mode queues a normal-priority popup event tagged with the offer id, and the view is recorded
    /// when that event opens the window. Without a queue, nothing happens.
    /// </summary>
    public void ShowSpecialOffer(SpecialOffer offer, bool immediately = true)
    {
        if(immediately)
        {
			var bankPopup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");

            if (bankPopup != null)
            {
				bankPopup.OpenWindow();
                StorageController.Instance.IAPHistory.AddOfferView(offer);
            }
        }
        else
        {
            if (GameController.Instance.GardenSceneGameEventsQueue == null)
            {
                Debug.Log("GameController.Instance.GardenSceneGameEventsQueue == null");
                return;
            }

            GameController.Instance.GardenSceneGameEventsQueue.Enqueue(new ShowPopupGameEvent<UIBankPopup>("BankPopup", w =>
			{
				w.OpenWindow();
				StorageController.Instance.IAPHistory.AddOfferView(offer);
			},
			GameEventsPriority.Normal, offer.Id));

		}
    }

	public StoreSpecialOffer GetStoreSpecialOfferByLocation(SpecialOfferLocation location)
	{
		if (_specialOffers == null)
		{
			return null;
		}

		// Returns null when the randomly chosen top-priority offer is not a StoreSpecialOffer.
		return GetOfferWithHighestPriority(location) as StoreSpecialOffer;
	}

	public SpecialOffer[] GetStoreSpecialOffersByLocation(SpecialOfferLocation location)
	{
		if (_specialOffers == null)
		{
			return null;
		}

		StoreSpecialOffer[] offers = _specialOffers.Values
			.Where(x => x.IsAvailableOnLocation(location))
			.OfType<StoreSpecialOffer>()
			.ToArray();

		// Sorts by descending Priority through SpecialOffersComparer.
		Array.Sort(offers, _comparer);

		return offers;
	}

	public StoreSpecialOffer GetBankSpecialOffer(string originalProductKey)
	{
		if (_specialOffers == null)
		{
			return null;
		}

		// Takes the first match in dictionary enumeration order.
		SpecialOffer availableOffer = _specialOffers.Values
			.FirstOrDefault(x => IsSpecialOfferForBankPopup(x, originalProductKey));

		return availableOffer as StoreSpecialOffer;
	}

	/// <summary>
	/// This is an iterator method, so the null check runs when enumeration starts, not at the call.
	/// Combined offers contribute only their store mini packs.
	/// </summary>
	public IEnumerable<ISpecialOfferProduct> GetSpecialOffersProducts()
	{
		if (_specialOffers == null)
		{
			yield break;
		}

		foreach (SpecialOffer specialOffer in _specialOffers.Values)
		{
            var storeOffer = specialOffer as StoreSpecialOffer;

			if (storeOffer != null)
			{
				yield return storeOffer;
			}

            var combinedOffer = specialOffer as CombinedSpecialOffer;

            if (combinedOffer != null)
            {
                foreach (var miniPack in combinedOffer.miniPacks)
                {
                    var storeOfferMiniPack = miniPack as StoreSpecialOfferMiniPack;

					if (storeOfferMiniPack != null)
					{
                        yield return storeOfferMiniPack;
					}
                }
            }
		}
	}

	/// <summary>
	/// Offers without an asset name have no settings asset, which makes the SO-based availability
	/// checks fail for them.
	/// </summary>
	public static SpecialOfferSO GetSpecialOfferSO(SpecialOffer offer)
	{
		string assetName = offer.AssetName;

		if (string.IsNullOrEmpty(assetName))
		{
			return null;
		}

		return MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<SpecialOfferSO>("uibundle", assetName, true);
	}

	/// <summary>
	/// Closing the window immediately tries to show a notification again.
	/// </summary>
	public void ReportSpecialOfferWindowStateChange(bool isOpen)
	{
		_isOfferShownOnDefaultLocation = isOpen;

		if (!isOpen)
		{
			UpdateSpecialOfferNotificationOnDefaultLocation();
		}
	}

    public void UpdateTimedOffers()
    {
		if (_timedOffersArray != null)
		{
            bool someOfferExpired = false;

			// Each offer that expires on this pass refreshes the notification on its own; active
			// windows get a single notification afterwards.
			for (int i = 0; i < _timedOffersArray.Length; i++)
			{
                if(_timedOffersArray[i].CheckExpiredNow())
                {
                    someOfferExpired = true;

                    OnTimedOfferExpired(_timedOffersArray[i]);
                }
			}

            if(someOfferExpired)
            {
				UIMainController.Instance.NotifyActiveWindows(_cachedUIEventAtgs);
            }
		}
    }

	private void AddOffersByJson(string jsonString)
	{
		// Both dictionaries are replaced before parsing. If parsing throws, the exception reaches
		// OnGotSpecialOffers and whatever was added up to that point stays loaded.
		_specialOffers = new Dictionary<string, SpecialOffer>();
		_segments = new Dictionary<string, OfferSegment>();

		JSONClass fullJson = SimpleJSON.JSONNode.Parse(jsonString)["data"] as JSONClass;

		var segments = fullJson["segments"];

		for (int i = 0; i < segments.Count; i++)
		{
			var segment = OfferSegment.CreateSegmentByJSON(segments[i]);

			// Dictionary.Add throws on a duplicate id, which ends parsing for the rest of the
			// data.
			_segments.Add(segment.Id, segment);
		}

		JSONNode json = fullJson["list"];

		for (int i = 0; i < json.Count; i++)
		{
			var offer = SpecialOffer.CreateSpecialOfferByJSON(json[i]);

			// Offers of unsupported currency types come back null and are skipped.
			if (offer != null)
			{
				_specialOffers.Add(offer.Id, offer);
			}
		}

		// Built after all offers exist, since it reads the whole dictionary.
		CreateTimedOffersList();

		GenerateScript();
	}

	private void GenerateScript()
	{
        StringBuilder result = new StringBuilder();

	}

	private void OnGotSpecialOffers(bool success, string resp)
	{
        if (success)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.Log(resp);
            }

			try
			{
			    AddOffersByJson(resp);
			}
			catch(System.Exception ex)
			{
				Debug.LogError(ex.Message);
			}
        }

		// Runs whether or not the offers were received and parsed.
		IapController.Instance.InitializePaymentSystem();

        UpdateSpecialOfferNotificationOnDefaultLocation();

		// After half a second, opens the bank popup through its queue once, if the player's level
		// is above 1 and some offer is available in the Bank and passes its settings asset check.
		MonoSingleton<GameController>.Instance.After(0.5f, () =>
		{
            var suitable = _specialOffers != null &&
                           _specialOffers.Any(pair => pair.Value.IsAvailableOnLocation(SpecialOfferLocation.Bank) &&
                                                  pair.Value.CheckSOAvailableWithinCertainDays());

			var suitableForLevel = suitable && MonoSingleton<GameController>.Instance.GetMatch3Level() > 1;

			if (!_bankPopupOpenedOnce)
			{
				if (suitableForLevel)
				{
					UIBankPopup bankPopup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");

					bankPopup.OpenWindowInQueue();

					_bankPopupOpenedOnce = true;
				}
			}
		});
	}

	private bool IsSpecialOfferForBankPopup(SpecialOffer specialOffer, string originalProductKey)
	{
		var storeOffer = specialOffer as StoreSpecialOffer;

		if (storeOffer != null)
		{
            // originalProductKey must not be null, since Equals is called on it.
            return originalProductKey.Equals(storeOffer.PreviousProductKey) && storeOffer.IsAvailableOnLocation(SpecialOfferLocation.Bank);
		}

		return false;
	}

    private bool TryShowRandomSpecialOfferOnLocation()
    {
		if (_specialOffers == null)
		{
			return false;
		}

		// Notifications are only shown while this scene is active.
		string gardenSceneId = "Level_scene";

		Scene genericScene = SceneLoader.GetActiveScene();

		if (!gardenSceneId.Equals(genericScene.name))
		{
			return false;
		}

		if (_isOfferShownOnDefaultLocation)
		{
			return false;
		}

		// These are combined flags, so an offer matches if any of Garden, Level or MainMenu is
		// set.
		SpecialOfferLocation defaultLocation = SpecialOfferLocation.Garden | SpecialOfferLocation.Level | SpecialOfferLocation.MainMenu;

        if(_specialOffers != null)
        {
			LogDebugInfo("Special offers count: " + _specialOffers.Count);
        }
		else
		{
			LogDebugInfo("Special offers count not found");
		}

		// The settings asset check runs after the priority cut. If every top-priority offer fails
		// it, nothing is shown, even when a lower-priority offer would pass.
		SpecialOffer randomSpecialOfferForLocation = GetOfferWithHighestPriority(defaultLocation, o =>
		{
			SpecialOfferSO  offerSO = SpecialOffersController.GetSpecialOfferSO(o);

			if(offerSO != null)
			{
                LogDebugInfo("Offer SO: " + offerSO.name);
				LogDebugInfo("Offer SO available within days: " + offerSO.CheckAvailability());
			}
            else
			{
				LogDebugInfo("Offer SO not found");
			}

			return offerSO != null && offerSO.CheckAvailability();
		});

		if (randomSpecialOfferForLocation != null)
		{
			SpecialOfferSO soSpecialOffer = SpecialOffersController.GetSpecialOfferSO(randomSpecialOfferForLocation);

			if (soSpecialOffer != null)
			{
				soSpecialOffer.ShowNotificationItem(randomSpecialOfferForLocation);

                return true;
			}
		}

        return false;
    }

	/// <summary>
	/// Logs only when the DebugSpecialOffers setting is on, and each call also logs the offer
	/// count.
	/// </summary>
	private void LogDebugInfo(string s)
	{
		if (!ResourceManager.GetGeneralSettings().DebugSpecialOffers)
		{
            return;
		}

		Debug.LogFormat("<color=red>[OFFERS]</color> {0}", s);
		Debug.Log("<color=red>[OFFERS]</color> Special offers count: " + _specialOffers.Count);
	}

	/// <summary>
	/// Example: available offers A and B at priority 5 and C at 3 leave A and B; if the predicate
	/// rejects A, B is returned. Random.Range with integer bounds excludes the upper bound, so
	/// every index of the filtered array can be picked.
	/// </summary>
	private SpecialOffer GetOfferWithHighestPriority(SpecialOfferLocation location, Func<SpecialOffer, bool> predicate = null)
	{
        var offers = GetOffersWithHighestPriority(location);

		if (offers.Length == 0)
		{
            return null;
		}

		if (predicate != null)
		{
			offers = offers.Where(predicate).ToArray();
		}

        if(offers.Length <= 0)
        {
            return null;
        }

		SpecialOffer result = offers[UnityEngine.Random.Range(0, offers.Length)];

        return result;
	}

    /// <summary>
    /// Callers check _specialOffers for null first, since this method reads it directly.
    /// </summary>
    private SpecialOffer[] GetOffersWithHighestPriority(SpecialOfferLocation location)
    {
		SpecialOffer[] offers = _specialOffers.Values
			.Where(x => x.IsAvailableOnLocation(location)).ToArray();

		if (offers.Length > 0)
		{
			int maxPriority = offers.Max(x=>x.Priority);

			offers = offers.Where(x => x.Priority == maxPriority).ToArray();
		}

		return offers;
    }

	private void CreateTimedOffersList()
	{
		if(_specialOffers == null)
		{
			return;
		}

        _timedOffersArray = _specialOffers.Values.Where(x => x.IsTimedOffer()).ToArray();
	}

    /// <summary>
    /// Refreshes the notification so that an expired offer is replaced or hidden.
    /// </summary>
    private void OnTimedOfferExpired(SpecialOffer so)
    {
		UpdateSpecialOfferNotificationOnDefaultLocation();


        Debug.Log("OFFER EXPIRED " + so.Id);
    }
}
