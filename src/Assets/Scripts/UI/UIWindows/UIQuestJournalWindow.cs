/*
 * Journal window whose pages are switched by toggles in toggle groups. CreateWindow initialises
 * every tab component and container and builds a looping highlight for the achievements tab.
 * Update polls HighlightAchievements each frame to play or rewind it. OpenWindow refreshes quests,
 * the animal area, achievements, the match-3 level and tab availability, hides the business cloud
 * and simulates a click on the quests tab. CloseWindow shows the game HUD and reopens the business
 * cloud. A flying gift animation can close the journal while sending a gift effect to the
 * notifications panel.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Assets.Scripts.Utilities;

public class UIQuestJournalWindow : UIBaseJournalWindow
{
    /// <summary>
    /// Receives CharacterCustomizationUpdated events routed by ReceiveUIEvents.
    /// </summary>
    [SerializeField] private UICharacterCustomizationScreen _characterCustomizationScreen;
    /// <summary>
    /// Each of these receives both customization and feeding events.
    /// </summary>
    [SerializeField] private UIFeedableCharacterCustomizationScreen[] _feedableCharactersCustomizationScreen;

    public UIFeedableCharacterCustomizationScreen[] FeedableCharactersCustomizationScreen
    {
        get { return _feedableCharactersCustomizationScreen; }
    }

    public UIStoryPhotosContainer storyPhotosContainer;
    public UIJournalFriendsContainer journalFriendsContainer;
    public UIAnimalAreaContainer animalAreaContainer;
    public UIHistoricalPhotosContainer historicalPhotosContainer;
    public Toggle _journalStoryPhotoTab;
    public Toggle _journalQuestsTab;
    [SerializeField] private Toggle _chickoPetsToggle;
    [SerializeField] private Toggle _horsePetsToggle;
    [SerializeField] private Toggle _journalHistoryPhotosTab;
    [SerializeField] private Toggle _journalFriendsTab;
    [SerializeField] private Toggle _journalAnimalAreaTab;
    [SerializeField] private Toggle _journalBusinessTab;
    [SerializeField] private Toggle _wardrobeTab;
    [SerializeField] private Toggle _achievementsTab;
    [SerializeField] private Image _achievementsTabHighlight;
    [SerializeField] private Toggle _petsTab;
    [SerializeField] private Toggle _shopTab;
    [SerializeField] private Toggle _chickoAccessoryTab;
    [SerializeField] private Toggle _horseAccessoryTab;
    [SerializeField] private Toggle _horseSkinsTab;
    [SerializeField] private Toggle _chickoFoodTab;
    [SerializeField] private Toggle _horseFoodTab;
    [SerializeField] private Toggle _horseSaddleTab;
    [SerializeField] private TMP_Text _completedAchievementsText;
    [SerializeField]
    private CanvasGroup _giftEffect;
    [SerializeField]
    private LocalTweenSet _giftEffectFlySet;
    [SerializeField]
    private LocalTweenSet _giftEffectArriveMailSet;

    public GameObject _horseItem;
    public GameObject _chickoItem;

    public TMP_Text levelMatch3TextElement;
    public GameObject InviteFriendElement;
    public UICurrencyController[] currencyControllers;

    /// <summary>
    /// Built once in CreateWindow; auto-kill is off so it can be rewound and replayed indefinitely.
    /// </summary>
    private Sequence _achievementHighlighting;

    /// <summary>
    /// Polled every frame in Update.
    /// </summary>
    public bool HighlightAchievements { get; set; }

    protected override void CreateWindow()
    {
        base.CreateWindow();

        // Passing true includes inactive children, so tabs on hidden pages are initialised too.
        var tabs = GetComponentsInChildren<UIQuestJournal>(true);

        foreach (var tab in tabs)
        {
            tab.Init(this);
        }

        animalAreaContainer.Init();
        storyPhotosContainer.Init();
        journalFriendsContainer.Init();
        historicalPhotosContainer.Init();

        _achievementHighlighting = CreateTabHighlighting(_achievementsTab.transform, _achievementsTabHighlight);
    }

    void Start()
    {
        // Builds currency items once and fills them with current amounts.
        foreach (var element in currencyControllers)
        {
            element.GenerateCurrency();
            element.UpdateCurrencyItems();
        }
    }

    private static int _prevQuestsDifference = 0;

    void Update()
    {
        // Highlights only while the flag is set and the achievements tab is not selected;
        // selecting it stops and hides the highlight.
        TurnAchievementsHighlighting(HighlightAchievements && !_achievementsTab.isOn);
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        UnlockInput();

        UpdateQuests();
        UpdateAnimalArea();
        UpdateAchievements();

        // The business cloud is hidden while the journal is open; CloseWindow reopens it.
        if (Business.UIBusinessCloudManager.Instance != null)
        {
            Business.UIBusinessCloudManager.Instance.CloseWindow();
        }

        levelMatch3TextElement.text = MonoSingleton<GameController>.Instance.GetMatch3Level().ToString();

        UpdateTabs();

        // A synthetic pointer click runs the quests tab's click handlers as a real tap would,
        // instead of just setting isOn.
        var eventData = new PointerEventData(EventSystem.current);
        ExecuteEvents.Execute(_journalQuestsTab.gameObject, eventData, ExecuteEvents.pointerClickHandler);
    }

    public override void CloseWindow()
    {
        // Close requests are ignored until the window has finished opening.
        if (!IsWindowCompletelyOpen())
            return;

        base.CloseWindow();

        foreach (var popup in popupsToPreload)
        {
            popup.CloseWindow();
        }

        if (UIMainController.Instance.HasWindow("GameUI"))
        {
            var gameWPop = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");

            if (gameWPop != null)
            {
                gameWPop.ShowHUD();
            }
        }

        if (Business.UIBusinessCloudManager.Instance != null)
        {
            Business.UIBusinessCloudManager.Instance.OpenWindow();
        }
    }

    public override void ReceiveUIEvents(UIEventsArgs args)
    {
        var eventType = args.eventType;
        // CharacterCustomizationUpdated goes to the main screen and every feedable screen;
        // CharacterFeedingUpdated only to the feedable ones; any other event type is ignored.
        switch (eventType)
        {
            case UIEventType.CharacterCustomizationUpdated:
                _characterCustomizationScreen.OnReceiveUIEvents(args);
                foreach (var customScreen in _feedableCharactersCustomizationScreen)
                    customScreen.OnReceiveUIEvents(args);
                break;

            case UIEventType.CharacterFeedingUpdated:
                foreach (var customScreen in _feedableCharactersCustomizationScreen)
                    customScreen.OnReceiveUIEvents(args);
                break;
        }
    }

    public void StartBlastLevel()
    {
        // The base close skips this class's override, so preload popups stay as they are, the HUD
        // is not shown and the business cloud is not reopened before the match starts.
        base.CloseWindow();

        if (UIMainController.Instance.HasWindow("GameUI"))
        {
            var gameWPop = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");

            if (gameWPop != null)
            {
                gameWPop.OnStartMatch3ButtonClick();
            }
        }
    }

    public void OnLockedElementClick()
    {
        UIMainController.Instance.GetWindow<UILockedElementPopup>("LockedElementPopup").OpenWindow();
    }

    /// <summary>
    /// Every Open...Tab method clears the toggle's group first, so passing false leaves no toggle
    /// in that group on.
    /// </summary>
    public void OpenHistoryPhotosTab(bool open)
    {
        if (_journalHistoryPhotosTab != null)
        {
            _journalHistoryPhotosTab.group.SetAllTogglesOff();
            _journalHistoryPhotosTab.isOn = open;
        }
    }

    public void OpenJournalFriendsTab(bool open)
    {
        if (_journalFriendsTab != null)
        {
            _journalFriendsTab.group.SetAllTogglesOff();
            _journalFriendsTab.isOn = open;
        }
    }

    public void OpenStoryPhotoTab(bool open)
    {
        if (_journalStoryPhotoTab != null)
        {
            _journalStoryPhotoTab.group.SetAllTogglesOff();
            _journalStoryPhotoTab.isOn = open;
        }
    }

    public void OpenAnimalAreaTab(bool open)
    {
        if (_journalAnimalAreaTab != null)
        {
            _journalAnimalAreaTab.group.SetAllTogglesOff();
            _journalAnimalAreaTab.isOn = open;
        }
    }

    public void OpenBusinessTab(bool open)
    {
        if (_journalBusinessTab != null)
        {
            _journalBusinessTab.group.SetAllTogglesOff();
            _journalBusinessTab.isOn = open;
        }
    }

    public void OpenWardrobeTab(bool open)
    {
        if (_wardrobeTab != null)
        {
            _wardrobeTab.group.SetAllTogglesOff();
            _wardrobeTab.isOn = open;
        }
    }

    public void OpenShopDecorTab(bool open)
    {
        if (_shopTab != null)
        {
            _shopTab.group.SetAllTogglesOff();
            _shopTab.isOn = open;
        }
    }

    public void OpenShopPetsTab(bool open)
    {
        if (_shopTab != null)
        {
            _petsTab.group.SetAllTogglesOff();
            _petsTab.isOn = open;
        }
    }

    public void OpenChickoAccessoryTab(bool open)
    {
        if (_shopTab != null)
        {
            _chickoAccessoryTab.group.SetAllTogglesOff();
            _chickoAccessoryTab.isOn = open;
        }
    }

    public void OpenHorseSaddleTab(bool open)
    {
        if (_shopTab != null)
        {
            _horseSaddleTab.group.SetAllTogglesOff();
            _horseSaddleTab.isOn = open;
        }
    }

    public void OpenChickoFoodTab(bool open)
    {
        if (_shopTab != null)
        {
            _chickoFoodTab.group.SetAllTogglesOff();
            _chickoFoodTab.isOn = open;
        }
    }

    public void OpenHorseFoodTab(bool open)
    {
        if (_shopTab != null)
        {
            _horseFoodTab.group.SetAllTogglesOff();
            _horseFoodTab.isOn = open;
        }
    }

    /// <summary>
    /// The horse and chicko pet toggles each belong to their own group and both end up selected.
    /// </summary>
    public void SetFirstTogglesOn()
    {
        _horsePetsToggle.group.SetAllTogglesOff();
        _horsePetsToggle.isOn = true;

        _chickoPetsToggle.group.SetAllTogglesOff();
        _chickoPetsToggle.isOn = true;
    }

    public void PlayFlyingGiftAnimation(Transform from)
    {
        StartCoroutine(FlyingGiftRoutine(from));
    }

    /// <summary>
    /// Does nothing when the notifications panel has no main element. Otherwise the gift is reset
    /// to its parent's origin, moved under the main controller keeping world position so it
    /// survives the journal closing, then flown to the target. On arrival the target plays its
    /// tween and the quest-done sound plays. CloseWindow here may return without closing if the
    /// window is not fully open.
    /// </summary>
    private IEnumerator FlyingGiftRoutine(Transform from)
    {
        var mailWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        var targetElement = mailWindow.notificationsPanel.GetMainElement();
        if (targetElement != null)
        {
            var giftRect = _giftEffect.GetComponent<RectTransform>();
            giftRect.anchoredPosition = Vector2.zero;
            _giftEffect.transform.SetParent(UIMainController.Instance.transform, worldPositionStays: true);

            CloseWindow();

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
                MonoSingleton<AudioManager>.Instance.PlayDefaultUISound(AudioClipType.QuestDone);
            });
        }

        yield break;
    }

    private void TurnAchievementsHighlighting(bool active)
    {
        // Called every frame, so Play runs repeatedly while the highlight is active.
        if (active)
            _achievementHighlighting.Play();
        else
            _achievementHighlighting.Rewind(includingDelay: true);

        // Forcing alpha to 0 keeps the image hidden whenever highlighting is off, not only at the
        // sequence's rewound state.
        if (!active)
            _achievementsTabHighlight.color =
                _achievementsTabHighlight.color.SetAlpha(0f);
    }

    /// <summary>
    /// The image starts fully transparent; each forward pass is a 0.25 s pause then a 0.3 s fade to
    /// 1, and the endless yoyo plays that back in reverse, giving a 1.1 s pulse.
    /// </summary>
    private Sequence CreateTabHighlighting(Transform t, Image highlightImage)
    {
        var seq = DOTween.Sequence();
        highlightImage.color = highlightImage.color.SetAlpha(0f);
        seq.Join(highlightImage.DOFade(1f, 0.3f));
        seq.PrependInterval(0.25f);
        seq.SetLoops(-1, LoopType.Yoyo);
        seq.SetAutoKill(false);
        return seq;
    }

    private void UpdateTabs()
    {
        var shopController = MonoSingleton<Shop.ShopController>.Instance;

        // Disabled tabs stay visible but cannot be selected; the three horse tabs share one
        // availability flag.
        _wardrobeTab.interactable = shopController.isAvailableWardobeTab;
        _petsTab.interactable = shopController.isAvailableChickoTab;
        _shopTab.interactable = shopController.isAvailableDecorTab;
        _horseAccessoryTab.interactable = shopController.isAvailableHorseTab;
        _horseSaddleTab.interactable = shopController.isAvailableHorseTab;
        _horseSkinsTab.interactable = shopController.isAvailableHorseTab;
        _chickoFoodTab.interactable = shopController.isAvailableChickoFeed;
        // The horse item is hidden entirely rather than disabled.
        _horseItem.SetActive(shopController.isAvailableHorseFeed);
    }

    private void UpdateQuests()
    {
        // Quests are refreshed only when the animal area container has no current key.
        if (string.IsNullOrEmpty(animalAreaContainer.currentKey))
        {
            questJournal.UpdateQuests();
        }
    }

    private void UpdateAnimalArea()
    {
        animalAreaContainer.UpdateContainer();
    }

    private void UpdateInviteFriendElement()
    {
        var chapterId = MonoSingleton<Assets.Scripts.Quests.QuestSystem>.Instance.GetCurrentChapter().LocationIndex;

        // Only chapter location index 1 changes the invite element; in other chapters it keeps its
        // current state.
        if (chapterId == 1)
        {
            var completedQuests = MonoSingleton<Assets.Scripts.Quests.QuestSystem>.Instance.GetCurrentChapter().GetCurrentDay().GetCompletedQuests();

            // With fewer than 3 quests completed on the current day the element is hidden, from 3
            // onward shown.
            if (completedQuests.Count < 3)
            {
                InviteFriendElement.SetActive(false);
            }
            else
            {
                InviteFriendElement.SetActive(true);
            }
        }
    }

    public void UpdateAchievements()
    {
        var string_completed_achievements = Language.Get("Journal.CompletedAchievements", "Common");

        // The localized format takes the completed count as its first argument and the total count
        // as its second.
        _completedAchievementsText.text =
            string.Format(string_completed_achievements, Achievements.GetCompletedAchievementsCount(),
                Achievements.GetAchievementsCount());
    }
}
