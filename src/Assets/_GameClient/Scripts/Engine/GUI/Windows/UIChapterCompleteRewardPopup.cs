/*
 * Plays the chapter-complete celebration for a reward mail, then hands off to a screenshot popup.
 * Opening first hides every animated element. It then fades the background in (skipped in
 * EditMode) and schedules the title, bushes, coin icon with confetti, continue button, coin number
 * and characters on the delays in OpeningTweening. Continue runs the exit animation, waits,
 * captures a screenshot through SharingManager, claims the mail and opens the location screenshot
 * popup. The stored callback moves to that popup and is cleared here, so the base CloseWindow does
 * not also report Accepted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.UI.Utils;
using Assets.Scripts.Utilities;
using DG.Tweening;
using RanchoBlastAnalytics;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class UIChapterCompleteRewardPopup : UIBaseMailPopup
{
	/// <summary>
	/// Timings in seconds for OpeningRoutine's scheduled steps. Each delay is counted from the
	/// moment the title appears, not from the previous step.
	/// </summary>
	[Serializable]
	public class OpeningTweeningSettings
	{
		public float CompleteAppearanceInterval = 0.1f;

		public float CoinDelay = 1f;

		public float ContinueBtnDelay = 0.5f;

		public float CoinNumberDelay = 1f;

		public float CoinsDecreasingDuration = 1f;

		public float CharactersAppearingDelay = 2f;

		public LocalTweenSet ContinueButtonClickSet;
	}

    public GameObject character1;
    public GameObject character2;
    /// <summary>
    /// Holds the texture captured in ContinueRoutine until it is passed to the screenshot popup.
    /// </summary>
    private Texture2D _screenShot;

	[Header("Animation")]
	public LocalizedAnimatedTextShell TitleText;

	public Transform BushesRoot;

	public UIAppearingElement ContinueButtonElement;

	public UIAppearingElement CoinIconElement;

	public UIAppearingElement CoinsNumberElement;

	public UISpriteNumber CoinsNumber;

    public OpeningTweeningSettings OpeningTweening;

	public ParticleSystem ConfettiBlast;

	public ParticleSystem CoinJump;

	public ParticleSystem CoinFlyIn;

	public Image Background;

	public Button ContinueButton;

	public UIAppearingElement Character1Element;

	public UIAppearingElement Character2Element;

	public CanvasGroup CoinHighlightGroup;

	/// <summary>
	/// When set, enabling the object starts the opening animation directly and skips the background
	/// fade and start sound. This lets the animation play without opening the popup through a mail.
	/// </summary>
	[Header("Testing")]
	public bool EditMode;

	private List<UIAppearingElement> _bushElements;

	private Color _bgColor;

	protected override void CreateWindow()
	{
		base.CreateWindow();
		// The bushes and background colour are cached once at creation, before any OpeningRoutine
		// runs. The routine iterates _bushElements and fades back to _bgColor.
		InitForAnimation();
	}

	private void OnEnable()
	{
		if (EditMode)
		{
			StartCoroutine(OpeningRoutine());
		}
	}

	public void OpenMailPopup(Mail mail, Action<PopupCallbackParameters> callback, bool showCh1 = true, bool showCh2 = true)
	{
		// The base call sets the mail and opens the window. The character flags are stored before
		// the coroutine starts and are read only when the characters' delay fires.
		base.OpenMailPopup(mail, callback);
		_showCh1 = showCh1;
		_showCh2 = showCh2;
		StartCoroutine(OpeningRoutine());
	}

	public void ButtonContinueAction()
	{
		// Escape is routed to this same action, so leaving the popup goes through the continue
		// sequence rather than a plain close.
		StartCoroutine(ContinueRoutine());

		RanchoBlastAnalyticsController.Instance.TrackTutorialSequenceEvent(15);
	}

	public override void TryCloseWindowByEscapeButton()
	{
		ButtonContinueAction();
	}

	private IEnumerator ContinueRoutine()
    {
        yield return StartCoroutine(ContinueAnimationRoutine());
        // The capture is taken 1.5 s after ContinueAnimationRoutine returns. That is 3 s after
        // continue was pressed, and 1.5 s after the disappear calls were started.
        yield return new WaitForSeconds(1.5f);

        string path = MonoSingleton<SharingManager>.Instance.settings.GetItem(SharingManager.SharingType.Location).imagePath;

        // The screenshot comes from the main camera and is delivered through the callback into
        // _screenShot.
        yield return StartCoroutine(MonoSingleton<SharingManager>.Instance.GetScreenShot(path, CameraController.Instance.MainCamera, true, delegate(Texture2D result)
        {
            _screenShot = result;
        }, false));

        // The mail is claimed after the capture. _mail is then nulled, so a later pass through
        // here does not claim it again.
        if (_mail != null)
        {
            MonoSingleton<GameController>.Instance.ClaimMail(_mail, true);
            _mail = null;
        }

        // The stored callback goes to the screenshot popup and is cleared before CloseWindow. The
        // caller's Accepted therefore comes from that popup, not from this one.
        var popup = UIMainController.Instance.GetWindow<UILocationScreenshotPopup>("LocationScreenPopup");
        popup.OpenPopup(_callback, _screenShot);
        popup.transform.SetAsLastSibling();
        _callback = null;
        CloseWindow();
    }

    private bool _showCh1 = true;
    private bool _showCh2 = true;

	private void InitForAnimation()
	{
		_bushElements = new List<UIAppearingElement>(BushesRoot.GetComponentsInChildren<UIAppearingElement>());
		_bgColor = Background.color;
		// Plays the button's press tween on each click. The listener is added once, in
		// CreateWindow.
		ContinueButton.onClick.AddListener(delegate
		{
			OpeningTweening.ContinueButtonClickSet.Apply(ContinueButton.transform);
		});
	}

	private IEnumerator OpeningRoutine()
	{
		// Every element is hidden and the continue button is re-enabled first. A reopened popup
		// then starts from the same state, even though ContinueAnimationRoutine left the button
		// disabled.
		Character1Element.gameObject.SetActive(false);
		Character2Element.gameObject.SetActive(false);
        ContinueButtonElement.gameObject.SetActive(false);
        CoinIconElement.gameObject.SetActive(false);
        CoinsNumberElement.gameObject.SetActive(false);
        ConfettiBlast.gameObject.SetActive(false);
        CoinJump.gameObject.SetActive(false);
        CoinFlyIn.gameObject.SetActive(false);
        ContinueButton.interactable = true;
        CoinHighlightGroup.gameObject.SetActive(false);
        ContinueButton.GetComponent<CanvasGroup>().alpha = 1f;
		foreach (UIAppearingElement bushElement in _bushElements)
		{
			bushElement.gameObject.SetActive(false);
		}
        TitleText.gameObject.SetActive(false);

		if (!EditMode)
		{
			// The background starts as transparent white and tweens to its cached colour over 1 s.
			// The fade starts after 0.3 s and the title appears 0.7 s later. The start sound plays
			// 0.4 s after that, so 1.4 s after opening.
			Background.color = Color.white.SetAlpha(0);
			yield return new WaitForSeconds(0.3f);

			Background.DOColor(_bgColor, 1f);

			yield return new WaitForSeconds(0.7f);
			this.After(0.4f, delegate
			{
				MonoSingleton<AudioManager>.Instance.PlayUISound("ui_complete_start");
			});
		}

		TitleText.Appear(Language.Get("LocationComplete", "Common"));
		foreach (UIAppearingElement bushElement2 in _bushElements)
		{
			bushElement2.Appear();
		}

        // The coin icon appears after CoinDelay. Once its appear sequence has run for its
        // duration, the confetti starts and the highlight fades from 0 to 1 over 0.3 s.
        this.After(OpeningTweening.CoinDelay, delegate
		{
			CoinIconElement.Appear();
            this.After(CoinIconElement.AppearSequence.Duration(), delegate
			{
				ConfettiBlast.gameObject.SetActive(true);
                CoinHighlightGroup.gameObject.SetActive(true);
                CoinHighlightGroup.alpha = 0f;
                CoinHighlightGroup.DOFade(1f, 0.3f);
			});
		});

        // With the field defaults, the continue button appears 0.5 s after the title, the coin
        // number 1 s after it and the characters 2 s after it.
        this.After(OpeningTweening.ContinueBtnDelay, ContinueButtonElement.Appear);

        this.After(OpeningTweening.CoinNumberDelay, CoinsNumberElement.Appear);

		this.After(OpeningTweening.CharactersAppearingDelay, delegate
		{
			if (_showCh1)
				Character1Element.Appear();
			
			if (_showCh2)
				Character2Element.Appear();
		});
	}

    private IEnumerator ContinueAnimationRoutine()
    {
        if (!EditMode)
        {
            MonoSingleton<AudioManager>.Instance.PlayUISound("ui_complete_end");
        }
        // Counts the displayed coin number down to zero at a linear rate over
        // CoinsDecreasingDuration, then hides the number. Meanwhile the coin icon is swapped for
        // the coin-jump particles.
        Tweener twNumber = DOTween.To(() => CoinsNumber.Number, delegate (int x) { CoinsNumber.Number = x; }, 0, OpeningTweening.CoinsDecreasingDuration).SetEase(Ease.Linear);
        twNumber.OnComplete(delegate
        {
            CoinsNumberElement.gameObject.SetActive(false);
        });
        CoinIconElement.gameObject.SetActive(false);
        CoinJump.gameObject.SetActive(true);
        // The button stays disabled until OpeningRoutine enables it on the next open.
        ContinueButton.interactable = false;
        yield return new WaitForSeconds(1.5f);
        TitleText.Disappear();
        foreach (UIAppearingElement item in _bushElements)
        {
            item.Disappear();
        }
        CoinHighlightGroup.DOFade(0f, 0.3f);
        Character1Element.Disappear();
        Character2Element.Disappear();
    }
}
