/*
 * Lives popup that switches between two sets of items. One set, with a live recovery countdown and
 * a buy button, shows while hearts are below the limit; the other shows when hearts are full. It
 * listens to the game controller's HeartsChanged event from OpenWindow until CloseWindow, so opens
 * and closes must pair up to keep a single subscription. Buying either succeeds and reports
 * Accepted, or sends the player to the bank popup, which reopens this popup with the same callback
 * once dismissed.
 */
using System;
using TMPro;
using UnityEngine;

public class UIMoreLivesPopUp : UILivesPopup {
    [SerializeField]
    private GameObject[] _fullLivesPopupItems;
    [SerializeField]
    private GameObject[] _moreLivesPopupItems;
    [SerializeField]
    private GameObject _timerDescriptionText;
    [SerializeField]
    private UIUpdater _timerUpdater;
    [SerializeField]
    private TMP_Text _timerText;
    [SerializeField]
    private TMP_Text _coinsText;

    private int _heartPrice;


    public override void OpenWindow() {
        base.OpenWindow();
        // The price is read from game settings once per open.
        _heartPrice = ResourceManager.GetGameSettings().oneHeartPrice;
        _coinsText.text = _heartPrice.ToString();
        MonoSingleton<GameController>.Instance.HeartsChanged += OnHeartsChanged;
        // The handler is called with null to set the initial mode immediately; it never reads its
        // argument.
        OnHeartsChanged(null);
    }

    public void OnHeartsChanged(ValueChangedArgs<int> args) {
        if (ResourceManager.GetGeneralSettings().DebugMode)
            Debug.Log("call get more hearts");
        if (MonoSingleton<GameController>.Instance.IsHeartsLimitReached() == false) {
            // While hearts are not full, the updater keeps rewriting the countdown text.
            _timerUpdater.StartUpdater(() => _timerText.text = GetHeartRecoveryTimeLeftString());
            ChangeMode(true);
        } else {
            _timerUpdater.StopUpdater();
            ChangeMode(false);
        }
    }

    /// <summary>
    /// true shows the more-lives items and hides the full-lives items, and false does the reverse.
    /// An object is only touched when its active state actually differs.
    /// </summary>
    private void ChangeMode(bool moreLives) {
        foreach (GameObject gameObject in _moreLivesPopupItems) {
            if (gameObject.activeSelf != moreLives)
                gameObject.SetActive(moreLives);
        }
        foreach (GameObject gameObject in _fullLivesPopupItems) {
            if (gameObject.activeSelf == moreLives)
                gameObject.SetActive(!moreLives);
        }
    }

    /// <summary>
    /// Only minutes and seconds are formatted, so 125 seconds gives 02:05 and any whole hours are
    /// dropped from the display.
    /// </summary>
    private string GetHeartRecoveryTimeLeftString() {
        TimeSpan timeLeft = new TimeSpan(0, 0, MonoSingleton<GameController>.Instance.GetHeartRecoveryTimeLeft());
        return string.Format("{0:00}:{1:00}", timeLeft.Minutes, timeLeft.Seconds);
    }

    public void BuyMoreButtonAction() {
        if (MonoSingleton<GameController>.Instance.TryBuyHearts()) {
            var args = new PopupCallbackParameters();
            args.CallbackType = PopupCallbackType.Accepted;
            if (_callback != null)
                _callback(args);
            CloseWindow();
        } else {
            MonoSingleton<IapController>.Instance.TrackCurrentSource(IAPSource.LivesPopup, "Heart");    //Analytics
            UIBankPopup popup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
            // The callback is captured in a local so the bank popup's callback can reopen this
            // popup with the caller's original callback.
            Action<PopupCallbackParameters> savedCallback = _callback;
            popup.OpenPopup((callback) => {
                OpenPopup(savedCallback);
            });

            CloseWindow();
        }
    }

    /// <summary>
    /// Reports Denied to the caller before closing.
    /// </summary>
    public void CloseByButton() {
        PopupCallbackParameters args = new PopupCallbackParameters();
        args.CallbackType = PopupCallbackType.Denied;
        if (_callback != null)
            _callback(args);
        CloseWindow();
    }

    public override void CloseWindow() {
        base.CloseWindow();
        MonoSingleton<GameController>.Instance.HeartsChanged -= OnHeartsChanged;
    }
}
