/*
 * Base card for a bank special offer. Initialize binds the offer and its settings asset, and
 * UpdateElements fills the texts, discount, timer and reward row. Init is a hook that subclasses
 * run after the first fill, and they also extend UpdateElements and UpdateRewardsElements. A
 * running UIUpdater drives UpdateTimer, which hides the card once the offer or its trigger day
 * ends. OnBuyButtonClick records the purchase source before using the offer.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class UINewBankOfferElement : MonoBehaviour
{
    [SerializeField] private TMP_Text _titleTextElement = null;
    [SerializeField] private TMP_Text _descriptionTextElement = null;
    [SerializeField] private TMP_Text _buttonTextElement = null;
    [SerializeField] private GameObject _oldPriceElement = null;
    [SerializeField] private TMP_Text _oldPriceTextElement = null;
    [SerializeField] private TMP_Text _newPriceTextElement = null;
    [SerializeField] private GameObject _percentRoot = null;
    [SerializeField] private TMP_Text _percentTextElement = null;
    [SerializeField] private UIAdvancedLayoutGroup _rewardsLayourGroup = null;
    [SerializeField] private GameObject _timerElement = null;
    [SerializeField] private UIUpdater _timerUpdater = null;
    [SerializeField] private TMP_Text _timerTextElement = null;
    [SerializeField] private UIThematicOfferVariants _thematicVariants = null;

    public SpecialOffer SpecialOffer;
    protected SpecialOfferSO _specialOfferSO;
    private bool _isInitialized;
    /// <summary>
    /// Reward objects created by UpdateRewardsElements, destroyed on the next rebuild.
    /// </summary>
    private List<GameObject> _layoutElements = new List<GameObject>();

    public UINewBankOfferElement GetThematicPrefab()
    {
        return _thematicVariants.GetThematicPrefab();
    }
    
    public bool IsInitialized
    {
        get { return _isInitialized; }
    }

    public void OnBuyButtonClick()
    {
        MonoSingleton<IapController>.Instance.TrackCurrentSource(IAPSource.SpecialOffer, SpecialOffer.AssetName);
        SpecialOffer.Use();
    }

    public void Initialize(SpecialOffer specialOffer, SpecialOfferSO specialOfferSO)
    {
        _isInitialized = false;
        // Same offer instance: only texts and discount are refreshed. Timer, rewards and Init are
        // not rerun, and the settings argument is ignored.
        if (SpecialOffer == specialOffer)
        {
            UpdateTexts();
            UpdatePercentElements();
            return;
        }

        SpecialOffer = specialOffer;
        _specialOfferSO = specialOfferSO;

        // IsInitialized becomes true only if the full fill and Init both finish. An exception is
        // logged, and the card stays uninitialized with the new offer already bound.
        try
        {
            UpdateElements();
            Init();
            _isInitialized = true;
        }
        catch (System.Exception e)
        {
            Debug.LogError("Bank offer element exception: " + e);
        }
    }

    public virtual void UpdateElements()
    {
        UpdateTexts();
        UpdatePercentElements();
        UpdateTimerElemets();
        UpdateRewardsElements();
    }

    protected virtual void Init()
    {
    }
    
    private void UpdateTexts()
    {
        if (_titleTextElement != null)
        {
            _titleTextElement.text = _specialOfferSO.GetLocalizedTitleText();
        }

        if (_descriptionTextElement != null)
        {
            _descriptionTextElement.text = _specialOfferSO.GetLocalizedDescriptionText();
        }

        if (_buttonTextElement != null)
        {
            _buttonTextElement.text = _specialOfferSO.GetLocalizedButtonText();
        }
        
        if (_oldPriceTextElement != null)
        {
            _oldPriceTextElement.text = SpecialOffer.GetLocalizedOldPriceText();
        }

        if (_newPriceTextElement != null)
        {
            _newPriceTextElement.text = SpecialOffer.GetLocalizedNewPriceText();
        }

        if (_oldPriceElement != null)
        {
            var storeSpecialOffer = SpecialOffer as StoreSpecialOffer;
            // The old price shows for any offer that is not a StoreSpecialOffer. For a store offer
            // it shows only when the USD price differs from the previous product's, e.g. 4.99
            // against 9.99.
            _oldPriceElement.SetActive(storeSpecialOffer == null || storeSpecialOffer.GetUSDPrice() != storeSpecialOffer.GetPreviousIAPProduct().PriceUSD);
        }
    }

    private void UpdatePercentElements()
    {
        // E.g. GetPercentText returning 30 gives -30%.
        var percentText = string.Format("-{0}%", SpecialOffer.GetPercentText());
        _percentTextElement.text = percentText;
    }

    private void UpdateTimerElemets()
    {
        if (_timerElement != null)
        {
            // The timer runs for timed offers and on trigger days; otherwise the updater is
            // stopped and the timer hidden.
            if (SpecialOffer.IsTimedOffer() || _specialOfferSO.IsTriggerDay())
            {
                _timerUpdater.StartUpdater(UpdateTimer, 0.0f);
                _timerElement.SetActive(true);
            }
            else
            {
                _timerUpdater.StopUpdater();
                _timerElement.SetActive(false);
            }
        }
    }

    private void UpdateTimer()
    {
        // Offers with certain trigger days count down within the trigger day and expire on any
        // other day; other offers count down to their own end.
        if (_specialOfferSO.certainTriggerDays.Length > 0)
        {
            if (_specialOfferSO.IsTriggerDay())
            {
                var sec = _specialOfferSO.GetSecondsLeftWithinCertainTriggerDay();
                var timeSpan = new System.TimeSpan(0, 0, sec);
                // Hours come from TotalHours, so a span over a day is not wrapped: 90061 seconds
                // shows 25:01:01.
                var hours = (int)System.Math.Floor(timeSpan.TotalHours);
                _timerTextElement.text = string.Format("{0:00}:{1:00}:{2:00}", hours, timeSpan.Minutes, timeSpan.Seconds);
            }
            else
            {
                Expire();
            }
        }
        else
        {
            if (SpecialOffer.Expired)
            {
                Expire();
                return;
            }
            var totalSeconds = SpecialOffer.GetSecondsLeft();

            // A negative remainder leaves the last shown text unchanged.
            if (totalSeconds >= 0)
            {
                var timeSpan = new System.TimeSpan(0, 0, totalSeconds);
                var hours = (int)System.Math.Floor(timeSpan.TotalHours);
                _timerTextElement.text = string.Format("{0:00}:{1:00}:{2:00}", hours, timeSpan.Minutes, timeSpan.Seconds);
            }
        }
    }

    private void Expire()
    {
        // Hides the whole card rather than destroying it.
        gameObject.SetActive(false);
    }

    protected virtual void UpdateRewardsElements()
    {
        if (_rewardsLayourGroup == null)
        {
            return;
        }

        foreach (var element in _layoutElements)
        {
            // DestroyImmediate removes old rewards at once so the layout rebuild below does not
            // count them.
            DestroyImmediate(element.gameObject);
        }
        _layoutElements.Clear();

        // Coins are left out of this row; the coin subclasses show them in their own fields.
        var rewards = SpecialOffer.RewardsList.Rewards.Where(reward => !(reward is CoinsReward)).ToList();
        foreach (var reward in rewards)
        {
            // The settings asset's template names the prefab, e.g. template reward_{0} with reward
            // name booster gives reward_booster, loaded from uibundle. Missing prefabs are
            // skipped.
            var prefabName = string.Format(_specialOfferSO.newRewardPrefabNameTemplate, reward.GetUIPrefabNameSpecialOffers());
            var prefab = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>("uibundle", prefabName, true);
            if (prefab == null)
            {
                continue;
            }

            var rewardObject = Instantiate(prefab, _rewardsLayourGroup.transform, false);
            if (rewardObject == null)
            {
                continue;
            }

            var rewardElement = rewardObject.GetComponent<UISpecialOfferReward>();
            // Assets referenced by the new object are loaded before its amount is set.
            AssetReferenceUtils.LoadAssets(rewardElement.gameObject);
            rewardElement.SetAmount(reward.GetAmount());
            _layoutElements.Add(rewardElement.gameObject);
        }

        // The layout is rebuilt once, after all rewards are added.
        _rewardsLayourGroup.RebuildLayout();
    }
}
