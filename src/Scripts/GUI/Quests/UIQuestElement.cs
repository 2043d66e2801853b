/*
 * Shows one quest of a QuestGroup as a list element: its icon, title, currency price buttons,
 * stage progress and countdown timer. It also plays DOTween animations for spawning, starting and
 * removal. SetQuestGroup asks the group for its available quest, and SetQuest builds one price
 * button per currency. UpdateButtons then switches between price buttons and timer or finish
 * buttons by quest status. Price clicks store the chosen currency in curencyTypeClicked and
 * forward to the parent UIQuestJournal, which later calls back into the animation methods that
 * read that field. Spawn and destroy animations block the parent window's input until their tween
 * completes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using Assets.Scripts.Models.Meta;
using Assets.Scripts.Quests;
using Assets.Scripts.Models;
using Random = UnityEngine.Random;

public class UIQuestElement : MonoBehaviour, IPoolableObject {
    public Image questImage;
    public TMP_Text questTitle;
    public GameObject goCompleteButton;
    public TMP_Text questButtonTextElement;

    public GameObject goMoneyButton;
    
    public GameObject goFinishButton;
    public GameObject goFinishUsingCoinsButton;
    public TMP_Text finishUsingCoinsButtonTextElement;

    public GameObject goTimer;
    public TMP_Text timerTextElement;
    public UIUpdater timerUpdater;

    public GameObject goStages;
    public Slider stagesSlider;
    public TMP_Text stagesTextElement;

    public Transform checkMark;

    public Transform buttonPanel;
    public Transform KeyIcon;
    public Transform FlyingKey;
    public Transform[] KeyWaypoints;
    public Transform[] CheckMarkWaypoints;

    public GameObject goFinishZeroQuest;

    
    public UICurrencyItem finishCoinsButton;
    public UICurrencyItem templateSimpleButton;
    
    /// <summary>
    /// Price buttons keyed by currency type as int; Awake adds the coin button, SetQuest clones the
    /// rest on demand, and entries are kept when the element shows a later quest.
    /// </summary>
    private Dictionary<int, UICurrencyItem> _uiCurrencys = new Dictionary<int, UICurrencyItem>();
    /// <summary>
    /// Written by the two price click handlers before calling the parent; the journal reads it to
    /// pick the price to charge, and PlayFlyingCurrency reads it to pick which icon flies.
    /// </summary>
    public SoftCurrencyType curencyTypeClicked;

    public Transform doneMark;
    
    public UIQuestJournal ParentWindow { get; set; }

    public Quest Quest { get; protected set; }

    private Dictionary<int, int> _currencys;
    private int _priceStars;
    private QuestGroup _questGroup;

    private UIQuestJournalWindow _journal;

    /// <summary>
    /// Reused three-point path for the flying icon: the HUD icon, the first key waypoint, and this
    /// element's price icon.
    /// </summary>
    private Vector3[] _cashedPath = new Vector3[3];

    private void Awake()
    {
        // Registering the coin button here makes SetQuest reuse it for the Coins price instead of
        // cloning the template.
        if (goMoneyButton != null && goMoneyButton.GetComponent<UICurrencyItem>() != null)
        {
            var item = goMoneyButton.GetComponent<UICurrencyItem>();
            _uiCurrencys.Add((int) SoftCurrencyType.Coins, item);
        }
    }

    public void SetQuestGroup(QuestGroup questGroup)
    {
        _questGroup = questGroup;
        UpdateCurrentQuest();
    }

    public QuestGroup GetQuestGroup()
    {
        return _questGroup;
    }

    public void UpdateCurrentQuest()
    {
        // SetQuest, which rebuilds the icon and price buttons, runs only when the group hands back
        // a different quest; texts and buttons are refreshed on every call.
        Quest newQuest = _questGroup.GetAvalailableQuest();
        if (Quest != newQuest)
        {
            SetQuest(newQuest);
        }
        UpdateElement();
    }


    public void OnButtonCompleteClick()
    {
        // Clicks are ignored while the journal window blocks input or a quest start is still
        // running, so one quest cannot be paid for twice during its animation.
        if (ParentWindow.parentWindow.IsBlockInput())
        {
            return;
        }
        if (ParentWindow.IsStartingQuest)
        {
            return;
        }
        curencyTypeClicked = SoftCurrencyType.Stars;
        ParentWindow.OnButtonComplete(this);
    }

    public void OnButtonMoneyClick()
    {
        if (ParentWindow.parentWindow.IsBlockInput())
        {
            return;
        }
        if (ParentWindow.IsStartingQuest)
        {
            return;
        }
        curencyTypeClicked = SoftCurrencyType.Coins;
        ParentWindow.OnButtonComplete(this);
    }



    /// <summary>
    /// Unlike the price buttons, the speed-up and finish buttons do not check the input block.
    /// </summary>
    public void OnSpeedUpButtonClick()
    {
        ParentWindow.OnSpeedUpButton(this);
    }

    public void OnButtonFinishClick()
    {
        ParentWindow.OnButtonFinish(this);
    }



    public void UpdateElement()
    {
        UpdateButtons();
        UpdateTexts();
    }

    public void UpdateTexts()
    {
        if (Quest != null)
        {
            // The localisation key is the quest id plus ".Title" in the "Quests" table, e.g. id
            // "q12" gives "q12.Title".
            questTitle.text = Language.Get(String.Format("{0}.Title", Quest.Id), "Quests");
         
        }
    }

    /// <summary>
    /// Returns true only for a quest with no total duration whose group has at most one quest left.
    /// For example, with 5 guests, 4 completed gives 4 &lt; 4 false, so it returns true, while 3
    /// completed returns false. The journal uses this to choose between the flying-currency and
    /// start-quest animations.
    /// </summary>
    public bool ShouldHideQuestElement()
    {
        if (Quest.DurationTotal > 0)
            return false;

		int guestsCount = _questGroup.GetGuestsCount();
		int completedGuestsCount = _questGroup.GetCompletedGuestsCount();

        if (completedGuestsCount < guestsCount - 1)
            return false;

		return true;
	}

    private void SetQuest(Quest quest)
    {
        Quest = quest;
        name = quest.Id;
        
        Sprite sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", "UI/QuestIcons", quest.GetQuestIconName(), "png", true);
        questImage.sprite = sprite;
        // The image is disabled when no sprite is found, so a missing icon leaves nothing visible.
        questImage.enabled = sprite != null;

        UpdateTexts();

        _priceStars = quest.PriceStars;
        _currencys = quest.PriceCurrency;
        // Only currencies in the new quest's price are set up here; buttons for other keys keep
        // their previous state.
        foreach (var currency in _currencys)
        {
            UICurrencyItem uiCurrencyItem;
            if (_uiCurrencys.ContainsKey(currency.Key))
            {
                uiCurrencyItem = _uiCurrencys[currency.Key];
            }
            else
            {
                uiCurrencyItem = templateSimpleButton.InstantiateClone(this);
                _uiCurrencys.Add(currency.Key, uiCurrencyItem);
            }

            // The button is reactivated because the Building state in UpdateButtons hides every
            // price button.
            uiCurrencyItem.transform.localScale = Vector3.one;
            uiCurrencyItem.gameObject.SetActive(true);
            uiCurrencyItem.SetType((SoftCurrencyType)currency.Key);
            uiCurrencyItem.SetText(currency.Value.ToString());
        }

        UpdateStages();
    }

    private void UpdateButtons()
    {
        // Statuses other than Available and Building leave all buttons as they are.
        Quest.State questState = Quest.Status;
        switch (questState)
        {
            case Quest.State.Available:

                foreach (var currency in _currencys)
                {
                    _uiCurrencys[currency.Key].SetType((SoftCurrencyType)currency.Key);  
                    _uiCurrencys[currency.Key].SetText(currency.Value.ToString());
                }
    
                // A quest with no price at all shows goFinishZeroQuest in place of price buttons.
                if(_currencys.Count == 0)
                {
                    goFinishZeroQuest.SetActive(true);
                }
                break;

            case Quest.State.Building:

                foreach (var uiCurrencyItem in _uiCurrencys)
                {
                    uiCurrencyItem.Value.gameObject.SetActive(false);
                }
                
                // While building, the timer and the coin-finish button appear only once the quest
                // timer runs; before that goFinishZeroQuest is shown.
                bool questStarted = IsQuestInProgress();
                goFinishZeroQuest.SetActive(!questStarted);
                finishCoinsButton.gameObject.SetActive(questStarted);

                goTimer.SetActive(questStarted);
                // Registers UpdateTimer with the updater so the countdown and skip price are
                // refreshed repeatedly.
                if (questStarted)
                    timerUpdater.StartUpdater(UpdateTimer, 0);
                
                break;
        }
    }

    private void UpdateStages()
    {
        // Stages show only for groups with more than one quest; e.g. 2 of 5 completed sets slider
        // max 5, value 2 and text "2 / 5".
        bool isMultiStageQuest = !_questGroup.IsSingleQuestGroup();
        goStages.SetActive(isMultiStageQuest);

        if (isMultiStageQuest)
        {
            int completedGuestsCount = _questGroup.GetCompletedGuestsCount();
            int guestsCount = _questGroup.GetGuestsCount();
            stagesSlider.maxValue = guestsCount;
            stagesSlider.value = completedGuestsCount;
            stagesTextElement.text = $"{completedGuestsCount} / {guestsCount}";
        }
    }

    private bool IsQuestWithTimer()
    {
        return Quest.Duration > 0;
    }

    private bool IsQuestInProgress()
    {     
        return Quest.TimerActive;
    }

    private int GetQuestFullTime()
    {
        return Quest.Duration;
    }

    private int GetSecondsLeft()
    {
        return Quest.GetRemainingTime();
    }

    private int GetSkipPrice()
    {
        return Quest.GetSkipPrice();
    }

    private void UpdateTimer()
    {
        // When the timer stops, the whole element is refreshed, which switches the buttons to
        // match the new status.
        if (!IsQuestInProgress())
        {
            UpdateElement();
            return;
        }

        int secondsLeft = GetSecondsLeft();
        string timerText = TextUtils.SecondsToText(secondsLeft);
        timerTextElement.text = timerText;
        // The skip price is read from the quest on every tick rather than cached.
        int price = GetSkipPrice();
        finishUsingCoinsButtonTextElement.text = price.ToString();
    }

    public void PlaySpawnAnimation()
    {
        ParentWindow.parentWindow.BlockInput();
        // Scale is zeroed first so the "spawn" tween grows the element from nothing; input stays
        // blocked until that tween completes.
        transform.localScale = Vector3.zero;
        DOTweenAnimation spawn = GetComponents<DOTweenAnimation>().FirstOrDefault(o => o.id == "spawn");
        spawn.tween.OnComplete(delegate {
            ParentWindow.parentWindow.UnlockInput();
        }).Play();
        MonoSingleton<AudioManager>.Instance.PlayUISound("ui_task", 1f);
    }

    public void PlayStartQuestAnimation(Action onCompleted)
    {
        UIGameWindow composite = UIMainController.Instance.GetWindow<UIGameWindow>(GameWindowType.GameUI.ToString());

        Sequence sequence = DOTween.Sequence();
        // The flying-currency tweens come first in the sequence and the button panel's "select"
        // tween is appended after them, so onCompleted fires only once both have finished.
        PlayFlyingCurrency(ref sequence);

	    DOTweenAnimation select = buttonPanel.GetComponents<DOTweenAnimation>().FirstOrDefault(o => o.id == "select");
        sequence.Append(select.tween);
        sequence.OnComplete(delegate
        {
            onCompleted.Invoke();
		}).Play();

        MonoSingleton<AudioManager>.Instance.PlayUISound("ui_task_get", 1f);
    }

    public void PlayFlyingCurrency(Action onComplete)
    {
        UIGameWindow composite = UIMainController.Instance.GetWindow<UIGameWindow>(GameWindowType.GameUI.ToString());
        
        Sequence sequence = DOTween.Sequence();

        PlayFlyingCurrency(ref sequence);
        
        sequence.OnComplete(() => { onComplete.Invoke(); });
        sequence.Play();
    }

    public void PlayFlyingCurrency(ref Sequence sequence)
    {
        UIGameWindow composite = UIMainController.Instance.GetWindow<UIGameWindow>(GameWindowType.GameUI.ToString());
        
        // Only the price entry matching curencyTypeClicked gets a flying icon. If none matches,
        // nothing is appended and the sequence completes at once.
        foreach (var currency in _currencys)
        {
            var currTpye = (SoftCurrencyType) currency.Key;
            if (currTpye != curencyTypeClicked)
                continue;

            CurrencyController currencyController = composite.currencyController;
            Image coin = currencyController.GetCurrencyItem(currTpye).GetIcon();
            var uiCurrencyItem = _uiCurrencys[currency.Key];
            Image cloneIcon = coin.InstantiateClone(this);
            // The clone of the HUD currency icon is parented under the price button it flies to.
            cloneIcon.transform.SetParent(uiCurrencyItem.transform);

            _cashedPath[0] = coin.transform.position;
            _cashedPath[1] = KeyWaypoints[0].position;
            _cashedPath[2] = uiCurrencyItem.GetIconTransform().position;
            
            // The clone travels in 0.5 seconds along a Catmull-Rom curve through the three cached
            // points and is destroyed when it arrives.
            Tween tween = cloneIcon.transform.DOPath(_cashedPath, 0.5f, PathType.CatmullRom, PathMode.Sidescroller2D,10)
                .OnComplete(() =>
                {
                    UnityEngine.Object.DestroyImmediate(cloneIcon.gameObject);
                });

            Tween tweenSized = cloneIcon.rectTransform.DOSizeDelta(uiCurrencyItem.GetIcon().rectTransform.sizeDelta, 0.5f, false);
            
            // Append then Join makes the path and resize tweens run together, and each further
            // currency's flight would start after the previous one.
            sequence.Append(tween);
            sequence.Join(tweenSized);
        }
    }

    public void DestroyItem()
    {
		ParentWindow.parentWindow.BlockInput();

        // Refreshes the stage slider before the element closes. Scales are reset so both "close"
        // tweens start from full size and the done mark's "appear" tween starts from zero.
        UpdateStages();

        transform.localScale = Vector3.one;
        buttonPanel.localScale = Vector3.one;
        doneMark.localScale = Vector3.zero;

        DOTweenAnimation close1 = buttonPanel.GetComponents<DOTweenAnimation>().FirstOrDefault(o => o.id == "close");
        DOTweenAnimation close = GetComponents<DOTweenAnimation>().FirstOrDefault(o => o.id == "close");
       
        DOTweenAnimation appear = doneMark.GetComponents<DOTweenAnimation>().FirstOrDefault(o => o.id == "appear");
        doneMark.localScale = Vector3.zero;
        doneMark.gameObject.SetActive(true);

        // All three tweens are joined, so they run together; on completion input is unlocked and
        // the element's GameObject is destroyed.
        Sequence seq = DOTween.Sequence();
        seq.Join(close1.tween);
        seq.Join(appear.tween);
        seq.Join(close.tween);
        
        seq.OnComplete(() =>
        {
            ParentWindow.parentWindow.UnlockInput();
            Destroy(gameObject);
        });
        seq.Play();

        MonoSingleton<AudioManager>.Instance.PlayUISound("ui_task", 1f);

    }

    /// <summary>
    /// Pool hooks from IPoolableObject; this element does no work for them.
    /// </summary>
    public void Reset()
    {

    }

    public void InitPool()
    {

    }

}
