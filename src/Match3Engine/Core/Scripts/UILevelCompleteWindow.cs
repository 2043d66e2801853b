/*
 * Runs the level-complete popup. Opening it hides most of the HUD and resets every animated part
 * to inactive. It then fades the background in and plays either the key reveal (Safe match) or the
 * horseshoe-and-coins reveal. During the opening routine it applies level completion, saves, and
 * sets the HUD currency labels back by the amounts just earned, so the later flying animations can
 * count them up to the real totals. Continue, by button or escape, runs the exit animation once
 * and waits a second. It then opens the booster-unlocked popup or quits the match-3 level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.UI.Utils;
using Assets.Scripts.Utilities;
using DG.Tweening;
using Match3Engine;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UILevelCompleteWindow : UIBaseWindow
{
    [HeaderAttribute("Animation")]
    public LocalizedAnimatedTextShell CompleteText;
    public Transform BushesRoot;
    public CanvasGroup HorseshoeHighlightGroup;
    public CanvasGroup KeyHighlightGroup;
    public Image HorseshoeImage;
    public Image KeyImage;
    public UIAppearingElement HorseshoeElement;
    public UIAppearingElement KeyElement;
    public UIAppearingElement ContinueButtonElement;
    public UIAppearingElement CoinIconElement;
    public UIAppearingElement CoinsNumberElement;
    public UISpriteNumber CoinsNumber;
    public UIAppearingElement KatieElement;
    public OpeningTweeningSettings OpeningTweening;
    public SkeletonGraphic HorseshoeFlySkeleton;
    public SkeletonGraphic KeyFlySkeleton;
    public ParticleSystem ConfettiBlast;
    public ParticleSystem CoinJump;
    public ParticleSystem CoinFlyIn;
    public ParticleSystem MovingCoin;
    public Image Background;
    public Button ContinueButton;
    [HeaderAttribute("Testing")]
    public bool TestAutoContinue;
    public Transform TestHorseshoeFlyTarget;
    public bool EditMode;
    public TMP_Text LevelNum;
    protected List<Match3Level.LevelReward> rewardsData = new List<Match3Level.LevelReward>();
    protected List<UICurrencyItem> uiRewardsData = new List<UICurrencyItem>();
    /// <summary>
    /// Sum of the two bonus counts passed to SetData. It is shown in CoinsNumber and subtracted
    /// from the HUD coin label until the flying coin counts it back up.
    /// </summary>
    private int _coinsCount;
    private int _starsCount;
    /// <summary>
    /// Set by OpeningRoutine just before it calls CompleteMatch3Level, so ContinueRoutine does not
    /// apply the rewards a second time.
    /// </summary>
    private bool _progressApplied;
    /// <summary>
    /// Blocks repeated continue presses; cleared again by StartOpening and, in EditMode, by
    /// ContinueRoutine.
    /// </summary>
    private bool _continuePressed;
    private List<UIAppearingElement> _bushElements;
    private Coroutine _openingCoroutine;
    private List<Tween> _startedTweens = new List<Tween>();
    private Color _bgColor;
    private static bool IsSafeMatch
    {
        get { return LevelLoadController.Match3Type == Match3Type.Safe; }
    }

    /// <summary>
    /// In EditMode the opening replays every time the object is enabled, without OpenWindow being
    /// called.
    /// </summary>
    private void OnEnable()
    {
        if (EditMode)
            StartOpening();
    }

    /// <summary>
    /// InitForAnimation must run before any opening, because OpeningRoutine iterates _bushElements
    /// and fades the background to _bgColor.
    /// </summary>
    protected override void CreateWindow()
    {
        base.CreateWindow();
        InitForAnimation();
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        StartOpening();
    }

    private void StartOpening()
    {
        if (MonoSingleton<HUDController>.Instance != null)
        {
            HUDController.HideHUD();
            if (LevelLoadController.Match3Type != Match3Type.Safe)
                HUDController.ShowInventory(false);
            HUDController.ShowAlice(true, "win_popup");
            HUDController.DisableButtons(true, false, null);
        }

        // Stopping the running opening first keeps two openings from interleaving their resets and
        // timed appearances when the window is reopened.
        if (_openingCoroutine != null)
            StopCoroutine(_openingCoroutine);
        _openingCoroutine = StartCoroutine(OpeningRoutine());
        _continuePressed = false;
    }

    /// <summary>
    /// Must be called before OpenWindow, because OpeningRoutine reads rewardsData and the coin
    /// total. Only the rewards and the coin sum are stored; for example, bonus counts 12 and 30
    /// give 42 coins.
    /// </summary>
    public void SetData(List<Match3Level.LevelReward> rewardsData, int levelNum, int bonus1count, int bonus2count, bool timerLevel = false)
    {
        this.rewardsData = rewardsData;
        _coinsCount = bonus1count + bonus2count;
    }

    public void ButtonContinueAction()
    {
        if (_continuePressed)
            return;
        _continuePressed = true;
        StartCoroutine(ContinueRoutine());
    }

    /// <summary>
    /// Callback for the booster-unlocked popup; its parameters are ignored and the level is simply
    /// quit.
    /// </summary>
    private void LoadGarden(PopupCallbackParameters obj)
    {
        MonoSingleton<GameController>.Instance.QuitMatch3Level();
    }

    public override void TryCloseWindowByEscapeButton()
    {
        ButtonContinueAction();
    }

    /// <summary>
    /// Exit flow: plays the continue animation to its end, pauses one second, then leaves the
    /// level.
    /// </summary>
    private IEnumerator ContinueRoutine()
    {
        // In EditMode the animation starts without being awaited, the button is re-armed, and the
        // window stays open.
        if (EditMode)
        {
            StartCoroutine(ContinueAnimationRoutine());
            _continuePressed = false;
            
            yield break;
        }

        yield return StartCoroutine(ContinueAnimationRoutine());

        yield return new WaitForSeconds(1f);

        if (MonoSingleton<GameController>.HasInstance)
        {
            if (!_progressApplied)
                MonoSingleton<GameController>.Instance.CompleteMatch3Level(rewardsData);
            StopAllCoroutines();
            if (_startedTweens != null)
                foreach (var tween in _startedTweens)
                    if (tween != null)
                        tween.Kill();
            _startedTweens = null;

            BoosterType unlockedBooster;
            // If finishing this level unlocks a booster, the unlock is tracked and its popup
            // opens; the level is quit only from that popup's callback.
            if (ResourceManager.GetGameSettings()
                .IsNewBoosterUnlocked(MonoSingleton<GameController>.Instance.GetMatch3Level(), out unlockedBooster))
            {
                CloseWindow();
                MonoSingleton<Achievements>.Instance.TrackBoosterUnlocked(unlockedBooster);
                UIMainController.Instance.GetWindow<UIBoosterUnlockedWindow>("BoosterUnlocked")
                    .SetData(unlockedBooster)
                    .OpenPopup(LoadGarden);
            }
            else
            {
                CloseWindow();
                MonoSingleton<GameController>.Instance.QuitMatch3Level();
            }
        }
        else
        {
            CloseWindow();
            MonoSingleton<GameController>.Instance.QuitMatch3Level();
        }
    }

    /// <summary>
    /// Collects every UIAppearingElement under BushesRoot once and records the designer's
    /// background colour, so fades can both start from transparent and return to it. The listener
    /// plays the press tween on each click.
    /// </summary>
    private void InitForAnimation()
    {
        _bushElements = new List<UIAppearingElement>(BushesRoot.GetComponentsInChildren<UIAppearingElement>());
        _bgColor = Background.color;
        ContinueButton.onClick.AddListener(() =>
        {
            OpeningTweening.ContinueButtonClickSet.Apply(ContinueButton.transform, null);
        });
    }

    /// <summary>
    /// Resets every animated part to hidden so a reopened window replays from the start.
    /// </summary>
    private IEnumerator OpeningRoutine()
    {
        HorseshoeElement.gameObject.SetActive(false);
        KeyElement.gameObject.SetActive(false);
        ContinueButtonElement.gameObject.SetActive(false);
        CoinIconElement.gameObject.SetActive(false);
        CoinsNumberElement.gameObject.SetActive(false);
        HorseshoeHighlightGroup.gameObject.SetActive(false);
        // The continue animations fade these groups to 0, so alpha is restored here.
        HorseshoeHighlightGroup.alpha = 1;        
        KeyHighlightGroup.gameObject.SetActive(false);
        KeyHighlightGroup.alpha = 1;
        ConfettiBlast.gameObject.SetActive(false);
        CoinJump.gameObject.SetActive(false);
        CoinFlyIn.gameObject.SetActive(false);
        MovingCoin.gameObject.SetActive(false);
        HorseshoeFlySkeleton.gameObject.SetActive(false);
        KeyFlySkeleton.gameObject.SetActive(false);
        // The continue animation turns the button non-interactable; reopening must enable it
        // again.
        ContinueButton.interactable = true;
        ContinueButton.GetComponent<CanvasGroup>().alpha = 1;
        foreach (var uiAppearingElement in _bushElements)
            uiAppearingElement.gameObject.SetActive(false);
        CompleteText.gameObject.SetActive(false);
        if (!EditMode)
        {
            // The background starts transparent, fades to its stored colour over 1 s after a 0.3 s
            // pause, and the start sound plays 1 s after the routine begins.
            Background.color = Color.white.SetAlpha(0);
            yield return new WaitForSeconds(0.3f);
            Background.DOColor(_bgColor, 1);
            yield return new WaitForSeconds(0.7f);
            AudioAssistant.Shot("LevelCompleteStart", 0.5f);
        }

        CompleteText.Appear(Language.Get("LevelComplete", "Common"));

        foreach (var uiAppearingElement in _bushElements)
            uiAppearingElement.Appear();

        if (IsSafeMatch)
            KeyAppear();
        else HorseshoeAppear();
        // Completion is applied during the opening; an exception is only logged, so the animation
        // still finishes.
        try
        {
            _progressApplied = true;
            MonoSingleton<GameController>.Instance.CompleteMatch3Level(rewardsData);
            MonoSingleton<StorageController>.Instance.SaveAll(true, false);
            // Labels show the stored values minus what was just earned. For example, 250 coins
            // with 40 earned shows 210, and stars show one less than stored.
            RefreshCurrencyText(SoftCurrencyType.Stars, -1);
            RefreshCurrencyText(SoftCurrencyType.Coins, -_coinsCount);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }

        // The test shortcut plays only the exit animation after 3 s; it neither closes the window
        // nor quits the level.
        if (TestAutoContinue)
        {
            yield return new WaitForSeconds(3);
            StartCoroutine(ContinueAnimationRoutine());
        }
    }

    /// <summary>
    /// Delays are measured from this call. The horseshoe element appears at the fly animation's end
    /// plus the offset: with a 1.2 s animation and the default -0.15, that is 1.05 s. When the
    /// skeleton finishes, it is hidden and the highlight and confetti are shown.
    /// </summary>
    private void HorseshoeAppear()
    {
        HorseshoeFlySkeleton.gameObject.SetActive(true);
        HorseshoeFlySkeleton.AnimationState.SetAnimation(0, "animation", false);
        var duration = HorseshoeFlySkeleton.AnimationState.GetCurrent(0).AnimationEnd + OpeningTweening.HorseshoeAppearTimeOffset;
        this.After(duration, () =>
        {
            HorseshoeElement.Appear();
        });

        HorseshoeFlySkeleton.AnimationState.Complete += delegate(Spine.TrackEntry entry)
        {
            HorseshoeFlySkeleton.gameObject.SetActive(false);
            HorseshoeHighlightGroup.gameObject.SetActive(true);
            ConfettiBlast.gameObject.SetActive(true);
        };

        // Defaults: coin icon at 1 s, continue button at 0.5 s, coin number at 1 s.
        this.After(OpeningTweening.CoinDelay, CoinIconElement.Appear);
        this.After(OpeningTweening.ContinueBtnDelay, ContinueButtonElement.Appear);
        this.After(OpeningTweening.CoinNumberDelay, CoinsNumberElement.Appear);
        // EditMode shows a fixed 100 because no real reward data is set.
        CoinsNumber.Number = EditMode ? 100 : _coinsCount;
    }

    /// <summary>
    /// Same timing scheme as HorseshoeAppear, reusing the horseshoe offset. No coin elements appear
    /// for a Safe match.
    /// </summary>
    private void KeyAppear()
    {
        KeyFlySkeleton.gameObject.SetActive(true);
        KeyFlySkeleton.AnimationState.SetAnimation(0, "animation3", false);
        
        var duration = KeyFlySkeleton.AnimationState.GetCurrent(0).AnimationEnd +
                       OpeningTweening.HorseshoeAppearTimeOffset;
        this.After(duration, () => { KeyElement.Appear(); });

        KeyFlySkeleton.AnimationState.Complete += delegate(Spine.TrackEntry entry)
        {
            KeyFlySkeleton.gameObject.SetActive(false);            
            KeyHighlightGroup.gameObject.SetActive(true);
            ConfettiBlast.gameObject.SetActive(true);
        };

        this.After(OpeningTweening.ContinueBtnDelay, ContinueButtonElement.Appear);

    }

    /// <summary>
    /// concreteValue, when given, is shown as is; otherwise the label shows the stored currency
    /// plus offset.
    /// </summary>
    private void RefreshCurrencyText(SoftCurrencyType type, int offset = 0, int? concreteValue = null)
    {
        var cur = MonoSingleton<HUDController>.Instance.currencyController.GetCurrencyItem(type);
        var cnt = concreteValue != null ? concreteValue.Value : MonoSingleton<GameController>.Instance.GetCurrency(type) + offset;
        cur.text.text = cnt.ToString();
    }

    /// <summary>
    /// For non-Safe levels, the panel's coin number counts linearly down to 0 over
    /// CoinsDecreasingDuration and hides at the end, while the coin icon is swapped for the jump
    /// particles. The button is disabled 0.1 s in. After 0.3 s the matching branch animation runs
    /// to its end, then the text, bushes and character disappear.
    /// </summary>
    private IEnumerator ContinueAnimationRoutine()
    {
        if (!IsSafeMatch)
        {
            var tween = DOTween.To(() => CoinsNumber.Number, x => CoinsNumber.Number = x, 0,
                OpeningTweening.CoinsDecreasingDuration)
                .SetEase(Ease.Linear).OnComplete(() =>
                {
                    CoinsNumberElement.gameObject.SetActive(false);
                });
            CoinIconElement.gameObject.SetActive(false);
            CoinJump.gameObject.SetActive(true);
            if (!EditMode)
            {
                AudioAssistant.Shot("LevelCompleteEnd", 0.5f);
                SendFlyingCoin();
            }
        }

        this.After(0.1f, () => { ContinueButton.interactable = false; });
        yield return new WaitForSeconds(0.3f);
        if (IsSafeMatch) yield return StartCoroutine(KeyContinueAnimation());
        else yield return StartCoroutine(HorseshoeContinueAnimation());

        CompleteText.Disappear();
                
        foreach (var uiAppearingElement in _bushElements)
            uiAppearingElement.Disappear();
        KatieElement.Disappear();
    }

    /// <summary>
    /// Counts the HUD coin label from (stored - earned) up to stored over the same duration the
    /// panel number counts down; for example, 250 stored and 40 earned runs 210 to 250.
    /// </summary>
    private void SendFlyingCoin()
    {
        int heapCoin = MonoSingleton<GameController>.Instance.GetCurrency(SoftCurrencyType.Coins);
        int tempCoinsCount = heapCoin - _coinsCount;
        UICurrencyItem currencyCoin = MonoSingleton<HUDController>.Instance.currencyController.GetCurrencyItem(SoftCurrencyType.Coins);
        Vector3 targetPos = currencyCoin.currencyImage.transform.position;
        // The arrival particles are parented to the HUD coin icon and centred on it.
        CoinFlyIn.transform.SetParent(currencyCoin.currencyImage.transform);
        CoinFlyIn.transform.localPosition = Vector3.zero;
        CoinFlyIn.gameObject.SetActive(true);

        DOTween.To(() => tempCoinsCount, (x) =>
        {
            currencyCoin.SetText(x.ToString());
        }, heapCoin, OpeningTweening.CoinsDecreasingDuration).SetEase(Ease.Linear);
        float delay = 0.1f;
        // One coin sound every 0.1 s, repeated duration / 0.1 times, which is 10 with the default
        // 1 s.
        this.LoopRoutine(() =>
        {
            AudioAssistant.Shot(Constants.CoinsAddSounds[1], 0.3f);
        }, delay, (int)(OpeningTweening.CoinsDecreasingDuration / delay), 0.35f);

        // The moving coin starts where the jump particles are, flies to the HUD coin icon, and
        // shrinks to nothing over 0.5 s on arrival.
        MovingCoin.transform.position = CoinJump.transform.position;
        MovingCoin.gameObject.SetActive(true);

        OpeningTweening.CoinFlySet.Apply(MovingCoin.transform, new TweenSet.Args{TargetPos = targetPos}).OnComplete(() =>
        {
            MovingCoin.transform.DOScale(Vector3.zero, 0.5f);
        });
    }

    /// <summary>
    /// A copy of the horseshoe image flies, so the original element can be hidden at once. The
    /// target is the HUD stars icon, or the test target in EditMode.
    /// </summary>
    IEnumerator HorseshoeContinueAnimation()
    {
        var horseshoe = Instantiate(HorseshoeImage, HorseshoeElement.transform.parent);
        UICurrencyItem currencyHorseshoe = null;
        if (!EditMode)
            currencyHorseshoe = MonoSingleton<HUDController>.Instance.currencyController
                .GetCurrencyItem(SoftCurrencyType.Stars);
        Transform target = EditMode ? TestHorseshoeFlyTarget : currencyHorseshoe.currencyImage.transform;
        var targetRect = target.GetComponent<RectTransform>();
        // The pivot is centred only while the target position is read, so the flight aims at the
        // rect's centre; it is restored right after.
        var tempPivot = targetRect.pivot;
        targetRect.SetPivot(Vector2.one * 0.5f);
        var seq = OpeningTweening.HorseshoeFlySet.Apply(horseshoe.transform, new LocalTweenSet.Args
            {Image = horseshoe, TargetPos = targetRect.position});
        targetRect.SetPivot(tempPivot);
        // On arrival the stars label is refreshed without an offset, replacing the value reduced
        // by one at opening with the real count. The text then pulses: it scales up and back
        // through a two-loop yoyo.
        seq.OnComplete(() =>
        {
            Destroy(horseshoe.gameObject);
            OpeningTweening.HorseshoeArrivalSet.Apply(target, null);
            RefreshCurrencyText(SoftCurrencyType.Stars);
            if (!EditMode)
            {   
                currencyHorseshoe.text.transform.DOBlendableScaleBy(Vector3.one * 0.3f, 0.35f).SetLoops(2, LoopType.Yoyo);
                AudioAssistant.Shot(Constants.CoinsAddSounds[0], 0.5f);
            }
        });
        
        HorseshoeElement.gameObject.SetActive(false);
        HorseshoeHighlightGroup.DOFade(0, 0.5f);
        // The wait is fixed at 2 s whether or not the flight has landed; the background then fades
        // to transparent.
        yield return new WaitForSeconds(2);
        HUDController.HideAlice(true);
        Background.DOColor(_bgColor.SetAlpha(0), 0.5f);
    }
    
    /// <summary>
    /// No object flies for a Safe match. The key and highlight go away after 0.3 s, and the
    /// background fades 1 s later.
    /// </summary>
    IEnumerator KeyContinueAnimation()
    {        
        yield return new WaitForSeconds(0.3f);
        KeyElement.gameObject.SetActive(false);
        KeyHighlightGroup.DOFade(0, 0.5f);
        yield return new WaitForSeconds(1);
        HUDController.HideAlice(true);
        Background.DOColor(_bgColor.SetAlpha(0), 0.5f);
    }

    /// <summary>
    /// Times are in seconds. The delays are measured from the start of the reveal.
    /// </summary>
    [Serializable]
    public class OpeningTweeningSettings
    {
        public LocalTweenSet HorseshoeFlySet;
        public LocalTweenSet HorseshoeArrivalSet;
        public LocalTweenSet ContinueButtonClickSet;
        public TweenSet CoinFlySet;
        public float CoinDelay = 1;
        public float ContinueBtnDelay = 0.5f;
        public float CoinNumberDelay = 1f;
        public float CoinsDecreasingDuration = 1f;
        /// <summary>
        /// Negative, so the revealed element appears slightly before the fly animation ends.
        /// </summary>
        public float HorseshoeAppearTimeOffset = -0.15f;
    }
}
