/*
 * Shows the safes screen: a row of safe elements, a collected/target key counter, reward icons for
 * the current safe and a tip per safe number. Opening calls the safes controller's Start, binds
 * the elements to the controller's safes by index and refreshes everything. If the controller
 * allows the current safe to open, a coroutine locks input, animates and opens it, flies a gift
 * effect to the notifications panel, then advances to the next safe. The cached pack id and safe
 * number make rewards and tips rebuild only when the current safe changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIOpenSafesWindow : UIBaseWindow
{
    /// <summary>
    /// Bound by index to the controller's Safes list in UpdateSafeElements; elements beyond that
    /// list get a null Origin.
    /// </summary>
    [SerializeField]
    private List<UISafeElement> _safes;
    [SerializeField]
    private TextMeshProUGUI _collectedKeys;
    [SerializeField]
    private RectTransform _rewardsContainer;
    /// <summary>
    /// Indexed by current safe number; SelectTip shows at most one of them.
    /// </summary>
    [SerializeField]
    private GameObject[] _tips;
    [SerializeField]
    private GameObject _plusTemplate;
    /// <summary>
    /// Active for the whole open-safe sequence so taps cannot interrupt it.
    /// </summary>
    [SerializeField]
    private GameObject _blockInput;
    [SerializeField]
    private CanvasGroup _giftEffect;
    [SerializeField]
    private LocalTweenSet _giftEffectFlySet;
    [SerializeField]
    private LocalTweenSet _giftEffectArriveMailSet;

    private List<UIRewardItem> _rewards;

    /// <summary>
    /// Last pack id and safe number shown; starting as null and 0, so the first UpdateUI rebuilds
    /// rewards unless the controller also reports a null pack and safe 0.
    /// </summary>
    private string _currSafePackId;
    private int _currSafeNum;
    private bool _isDirty;

    protected override void CreateWindow()
    {
        base.CreateWindow();

        if (MonoSingleton<GameController>.Instance.SafesController != null)
        {
            // Removed again in OnDestroy.
            MonoSingleton<GameController>.Instance.SafesController.OnChangeProgress += SetDirty;
        }
    }

    public override void OpenWindow()
    {
        base.OpenWindow();

        // Start runs before IsActive is read, on every opening of the window.
        MonoSingleton<GameController>.Instance.SafesController.Start();
        if (!MonoSingleton<GameController>.Instance.SafesController.IsActive)
        {
            ShowNoAvailableSafes();

            return;
        }

        // Origins must be bound before UpdateUI so each element refreshes against the right safe.
        UpdateSafeElements();

        UpdateUI();

        if (MonoSingleton<GameController>.Instance.SafesController.CanOpenCurrentSafe())
        {
            StartCoroutine(OpenSafeRoutine());
        }
    }

    public override void CloseWindow()
    {
        base.CloseWindow();

        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").ShowBottomElements();
    }

    private void OnDestroy()
    {
        if (MonoSingleton<GameController>.Instance)
        {
            // The Unity bool check skips unsubscribing when the controller has already been
            // destroyed, as during shutdown.
            MonoSingleton<GameController>.Instance.SafesController.OnChangeProgress -= SetDirty;
        }
    }

    public void OnPlayButtonClick()
    {
        var journalWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        journalWindow.OnStartMatch3ButtonClick(Match3Engine.Match3Type.Safe);

        // Calls the base close directly, so this class's override does not show the game window's
        // bottom elements.
        base.CloseWindow();
    }

    /// <summary>
    /// Sequence: wait 1 s, play the safe's open animation, open it in the controller, refresh keys,
    /// start the reward flight without waiting, wait 1.5 s, devastate, then reveal the next safe.
    /// If no bound element matches the new current safe, all elements are rebound and refreshed
    /// from last to first at 0.5 s steps, e.g. 1.5 s for three elements.
    /// </summary>
    private IEnumerator OpenSafeRoutine()
    {
        LockInput(true);

        var safeController = MonoSingleton<GameController>.Instance.SafesController;
        // Captured before opening because CurrentSafe is read again after DevastateCurrentSafe.
        var currentSafe = safeController.CurrentSafe;
        var currentSafeUi = GetSafeUI(currentSafe);

        yield return new WaitForSeconds(1.0f);

        yield return StartCoroutine(currentSafeUi.OpenRoutine());

        safeController.OpenCurrentSafe();

        UpdateKeysUI();

        StartCoroutine(ReceiveRewardsRoutine());

        // ReceiveRewardsRoutine waits 1.3 s in total, so it finishes within this pause.
        yield return new WaitForSeconds(1.5f);

        safeController.DevastateCurrentSafe();

        currentSafe = safeController.CurrentSafe;
        currentSafeUi = GetSafeUI(currentSafe);
        if (currentSafeUi != null)
        {
            StartCoroutine(currentSafeUi.SetAvailRoutine());
        }
        else
        {
            UpdateSafeElements();

            for (var i = _safes.Count - 1; i >= 0; i--)
            {
                _safes[i].UpdateUI();
                yield return new WaitForSeconds(0.5f);
            }
        }

        UpdateUI();

        // Restores the rewards that ReceiveRewardsRoutine faded out.
        _rewardsContainer.GetComponent<CanvasGroup>().DOFade(1.0f, 0.5f);

        LockInput(false);
    }

    private void LockInput(bool locked)
    {
        _blockInput.SetActive(locked);
    }

    private UISafeElement GetSafeUI(SafesController.Safe safe)
    {
        // A null safe returns null without searching; otherwise the first element whose Origin
        // equals it, or null.
        return safe != null ? _safes.Find(x => x.Origin == safe) : null;
    }

    /// <summary>
    /// Exits before fading anything when the notifications panel has no main element. Otherwise the
    /// gift is moved to the rewards, reparented under the main controller keeping world position,
    /// flown to the target, and after 1.3 s killed, hidden and put back under this window.
    /// </summary>
    private IEnumerator ReceiveRewardsRoutine()
    {
        var notifPanel = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").notificationsPanel;
        var targetElement = notifPanel.GetMainElement();
        if (targetElement == null)
        {
            yield break;
        }

        var giftRect = _giftEffect.GetComponent<RectTransform>();
        giftRect.transform.position = _rewardsContainer.position;
        _giftEffect.transform.SetParent(UIMainController.Instance.transform, true);
        _giftEffect.gameObject.SetActive(true);

        var seq = _giftEffectFlySet.Apply(_giftEffect.transform, new LocalTweenSet.Args()
        {
            CanvasGroup = _giftEffect,
            TargetPos = targetElement.transform.position
        });
        seq.OnComplete(() =>
        {
            _giftEffectArriveMailSet.Apply(targetElement.transform, null);
            giftRect.anchoredPosition = Vector2.zero;
        });

        _rewardsContainer.GetComponent<CanvasGroup>().DOFade(0.0f, 0.3f);

        yield return new WaitForSeconds(0.3f);

        SelectTip(-1);

        yield return new WaitForSeconds(1.0f);

        seq.Kill();
        _giftEffect.gameObject.SetActive(false);
        _giftEffect.transform.SetParent(transform, worldPositionStays: false);
    }

    private void UpdateUI()
    {
        var safeController = MonoSingleton<GameController>.Instance.SafesController;

        for (var i = 0; i < _safes.Count; i++)
        {
            _safes[i].UpdateUI();
        }

        var currentSafeNum = safeController.CurrentSafeNum;
        var currentSafe = safeController.CurrentSafe;

        UpdateKeysUI();

        if (_currSafePackId != safeController.CurrentSafePackId || 
            _currSafeNum != currentSafeNum)
        {
            _currSafePackId = safeController.CurrentSafePackId;
            _currSafeNum = currentSafeNum;
            SelectTip(currentSafeNum);
            FillRewards(safeController.GetCurrentSafeRewardsInfo());
        }
    }

    private void UpdateSafeElements()
    {
        var safeController = MonoSingleton<GameController>.Instance.SafesController;
        var safes = safeController.Safes;

        for (var i = 0; i < _safes.Count; i++)
        {
            if (i < safes.Count)
            {
                if (_safes[i].Origin != safes[i])
                {
                    _safes[i].Origin = safes[i];
                }
            }
            else
            {
                _safes[i].Origin = null;
            }
        }
    }

    private void UpdateKeysUI()
    {
        // Shows, for example, 3 collected of 5 as "3/5".
        _collectedKeys.text = String.Format("{0}/{1}",
            MonoSingleton<GameController>.Instance.SafesController.CollectedKeysAmount,
            MonoSingleton<GameController>.Instance.SafesController.TargetKeysAmount);
    }

    private void FillRewards(List<MailRewardBase> mailRewards)
    {
        // Destroy is deferred to the end of the frame, so the old children are still present this
        // frame.
        foreach (RectTransform obj in _rewardsContainer)
        {
            Destroy(obj.gameObject);
        }

        if (_rewards == null)
        {
            _rewards = new List<UIRewardItem>();
        }
        else
        {
            _rewards.Clear();
        }

        if (mailRewards != null)
        {
            for (var i = 0; i < mailRewards.Count; i++)
            {
                // A plus separator goes before every reward except the first: three rewards give
                // item, plus, item, plus, item.
                if (i >= 1)
                {
                    var plus = Instantiate(_plusTemplate);
                    plus.transform.SetParent(_rewardsContainer, false);
                    plus.gameObject.SetActive(true);
                }

                var rewardItemPref = ResourceManager.GetResource<UIRewardItem>("RewardPrefabs/Safes", mailRewards[i].GetUIPrefabName());
                var rewardItem = Instantiate(rewardItemPref);
                rewardItem.transform.SetParent(_rewardsContainer, false);
                rewardItem.gameObject.SetActive(true);
                rewardItem.SetReward(mailRewards[i]);

                _rewards.Add(rewardItem);
            }
        }
    }

    private void SelectTip(int num)
    {
        for (var i = 0; i < _tips.Length; ++i)
        {
            // Any number outside the array, such as -1, hides every tip.
            _tips[i].gameObject.SetActive(i == num);
        }
    }

    private void SetDirty()
    {
        _isDirty = true;
    }

    private void ShowNoAvailableSafes()
    {
        
    }
}
