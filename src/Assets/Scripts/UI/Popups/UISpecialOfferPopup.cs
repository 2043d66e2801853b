/*
 * Special offer popup that fills prices, discount, button text and an optional countdown from the
 * current offer, and builds reward widgets from asset-bundle prefabs. Rewards can go into fixed
 * placement slots or into a layout group with plus separators, and both run when both are
 * assigned. Reward widgets are rebuilt only when a different offer is opened, while UpdateElements
 * refreshes the texts and the timer. The timer closes the popup once the offer expires.
 */
using Assets.Scripts.Utilities;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class UISpecialOfferPopup : UIBaseSpecialOfferPopup {
    [SerializeField]
    private TMP_Text _buttonTextElement;

    [SerializeField]
    private GameObject _oldPriceElement;
    [SerializeField]
    private TMP_Text _oldPriceTextElement;

    [SerializeField]
    private TMP_Text _newPriceTextElement;

    [SerializeField]
    private GameObject _percentRoot;
    [SerializeField]
    private TMP_Text _percentTextElement1;
    [SerializeField]
    private TMP_Text _percentTextElement2;

    [SerializeField]
    private UIElementPlacement _rewardElementsPlacement;
    [SerializeField]
    private UIAdvancedLayoutGroup _rewardsLayourGroup;
    [SerializeField]
    private bool _usePlusPrefab = true;

    [SerializeField]
    private GameObject _timerElement;
    [SerializeField]
    private UIUpdater _timerUpdater;
    [SerializeField]
    private TMP_Text _timerTextElement;

    /// <summary>
    /// Widgets placed in the fixed placement slots, one per offer reward.
    /// </summary>
    private UISpecialOfferReward[] _rewards = new UISpecialOfferReward[0];
    /// <summary>
    /// Children built in the layout group, plus separators included.
    /// </summary>
    private List<GameObject> _layoutElements = new List<GameObject>();

    /// <summary>
    /// The previous offer is saved before the base call replaces it, so reopening the same offer
    /// keeps the existing reward widgets.
    /// </summary>
    public override void OpenWindow(SpecialOffer specialOffer, SpecialOfferSO specialOfferSO) {
        var currentSpecialOffer = _specialOffer;
        base.OpenWindow(specialOffer, specialOfferSO);

        if (currentSpecialOffer != _specialOffer) {
            UpdateRewardsElements();
        }
    }

    public override void UpdateElements() {
        base.UpdateElements();

        _buttonTextElement.text = _specialOfferSO.GetLocalizedButtonText();

        _oldPriceTextElement.text = _specialOffer.GetLocalizedOldPriceText();
        _newPriceTextElement.text = _specialOffer.GetLocalizedNewPriceText();

        // The old price shows only for discounted offers, where Percent is above 0, and the
        // element may be left unassigned.
        if (_oldPriceElement != null)
            _oldPriceElement.SetActive(_specialOffer.Percent > 0);

        UpdatePercentElements();
        UpdateTimerElemets();
    }

    /// <summary>
    /// The percent texts are filled even when their root is hidden.
    /// </summary>
    private void UpdatePercentElements() {
        if (_percentRoot != null) {
            _percentRoot.SetActive(_specialOffer.Percent > 0);
        }

        _percentTextElement1.text = _specialOffer.GetPercentText();
        _percentTextElement2.text = _specialOfferSO.GetLocalizedPercentText();
    }

    /// <summary>
    /// The whole timer block is optional: without _timerElement the updater is neither started nor
    /// stopped.
    /// </summary>
    private void UpdateTimerElemets() {
        if (_timerElement != null) {
            if (_specialOffer.IsTimedOffer()) {
                _timerUpdater.StartUpdater(UpdateTimerText);
                _timerElement.SetActive(true);
            } else {
                _timerUpdater.StopUpdater();
                _timerElement.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Runs on each updater tick. For example, 90061 seconds gives TotalHours 25.02, which floors
    /// to 25, so the text reads 25:01:01 and hours never wrap into days. A negative value leaves
    /// the previous text.
    /// </summary>
    private void UpdateTimerText() {
        if (_specialOffer.Expired) {
            CloseWindow();
            return;
        }

        int secondsLeft = _specialOffer.GetSecondsLeft();
        if (secondsLeft >= 0) {
            System.TimeSpan timeLeft = new System.TimeSpan(0, 0, secondsLeft);
            int hours = (int)System.Math.Floor(timeLeft.TotalHours);
            _timerTextElement.text = string.Format("{0:00}:{1:00}:{2:00}", hours, timeLeft.Minutes, timeLeft.Seconds);
        }
    }

    /// <summary>
    /// Slot mode makes one widget per reward, coins included, at positions[i], so the placement
    /// needs at least as many positions as the offer has rewards.
    /// </summary>
    private void UpdateRewardsElements() {
        if (_rewardElementsPlacement != null) {
            for (int i = 0; i < _rewards.Length; i++) {
                DestroyImmediate(_rewards[i].gameObject);
            }

            _rewards = new UISpecialOfferReward[_specialOffer.RewardsList.Rewards.Count];

            for (int i = 0; i < _rewards.Length; i++) {
                BaseReward reward = _specialOffer.RewardsList.Rewards[i];

                // The prefab name is the offer's template with the reward's prefab name formatted
                // in, loaded from the uibundle asset bundle.
                string uiSpecialOfferRewardPrefabName = string.Format(_specialOfferSO.rewardPrefabNameTemplate, reward.GetUIPrefabNameSpecialOffers());
                var uiSpecialOfferRewardPrefab = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>("uibundle", uiSpecialOfferRewardPrefabName, true);
                _rewards[i] = Instantiate(uiSpecialOfferRewardPrefab, _rewardElementsPlacement.positions[i], false).GetComponent<UISpecialOfferReward>();
                AssetReferenceUtils.LoadAssets(_rewards[i].gameObject);

                _rewards[i].SetAmount(reward.GetAmount());
            }
        }

        if (_rewardsLayourGroup != null) {
            // Old layout children, separators included, are destroyed immediately before the
            // rebuild.
            for (int i = 0; i < _layoutElements.Count; i++) {
                DestroyImmediate(_layoutElements[i].gameObject);
            }
            _layoutElements.Clear();

            // Layout mode leaves out coin rewards.
            List<BaseReward> rewards = _specialOffer.RewardsList.Rewards.Where((x) => !(x is CoinsReward)).ToList();
            if (_rewardElementsPlacement == null)
                _rewards = new UISpecialOfferReward[rewards.Count];
            int index = 0;

            foreach (var reward in rewards) {
                // A plus separator goes before every reward, the first one included, so two
                // rewards give plus, reward, plus, reward.
                if (_usePlusPrefab) {
                    string uiPlusSpecialOfferRewardPrefabName = string.Format(_specialOfferSO.rewardPrefabNameTemplate, "plus");
                    var uiPlusSpecialOfferRewardPrefab = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>("uibundle", uiPlusSpecialOfferRewardPrefabName, true);
                    var goPlus = Instantiate(uiPlusSpecialOfferRewardPrefab, _rewardsLayourGroup.transform, false);
                    AssetReferenceUtils.LoadAssets(goPlus);
                    _layoutElements.Add(goPlus);
                }

                string uiSpecialOfferRewardPrefabName = string.Format(_specialOfferSO.rewardPrefabNameTemplate, reward.GetUIPrefabNameSpecialOffers());
                var uiSpecialOfferRewardPrefab = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>("uibundle", uiSpecialOfferRewardPrefabName, true);
                var newReward = Instantiate(uiSpecialOfferRewardPrefab, _rewardsLayourGroup.transform, false).GetComponent<UISpecialOfferReward>();
                AssetReferenceUtils.LoadAssets(newReward.gameObject);
                newReward.SetAmount(reward.GetAmount());
                _layoutElements.Add(newReward.gameObject);

                index++;
            }

            // The layout is rebuilt once after all children are added.
            _rewardsLayourGroup.RebuildLayout();
        }
    }
}
