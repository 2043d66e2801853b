/*
 * Feed panel for one character. UpdatePanel shows one stage object per feeding done and disables
 * the feed button unless the character can be fed or time cannot be checked. It shows the reward
 * button only in the RewardReceived state and starts a timer that counts down the cooldown against
 * server time. FeedCharacter asks for an internet connection instead of feeding when time is not
 * reliable.
 */
using UnityEngine;
using TMPro;

public class UICharacterFeedPanel : MonoBehaviour
{
    [SerializeField]
    private string _characterName;
    [SerializeField]
    private GameObject[] _stages;
    [SerializeField]
    private GameObject _feedButtonDeactivated;
    [SerializeField]
    private GameObject _getRewardButton;
    [SerializeField]
    private GameObject _imageGift;
    [SerializeField]
    private TMP_Text _timerText;
    [SerializeField]
    private UIUpdater _timerUpdater;

    public void UpdatePanel()
    {
        UpdateStages();
        UpdateFeedButton();
        UpdateReceiveRewardButton();
        UpdateTimer();
    }

    public void FeedCharacter()
    {
        var canFeed = MonoSingleton<FeedingController>.Instance.IsFeedable(_characterName);
        // With unreliable time the connection popup opens with an empty callback, and no feeding
        // happens.
        if (canFeed == FeedCharacterResult.TimeIsNotReliable)
        {
            UIMainController.Instance.GetWindow<UINeedInternetConnectionPopup>("NeedInternetConnection").OpenPopupCheckConnection(x =>
            {
                ;
            });
            return;
        }

        MonoSingleton<FeedingController>.Instance.FeedCharacter(_characterName);
    }

    public void ReceiveReward()
    {
        MonoSingleton<FeedingController>.Instance.ReceiveReward(_characterName);
    }

    private void UpdateStages()
    {
        var amount = MonoSingleton<FeedingController>.Instance.GetFeedTimes(_characterName);
        for (int i = 0; i < _stages.Length; ++i)
        {
            // Example: two feedings and four stages make the first two stages active.
            _stages[i].SetActive(i < amount);
        }
    }

    private void UpdateFeedButton()
    {
        var canFeed = MonoSingleton<FeedingController>.Instance.IsFeedable(_characterName);
        // TimeIsNotReliable keeps the button enabled so a click reaches the connection prompt in
        // FeedCharacter.
        _feedButtonDeactivated.SetActive(canFeed != FeedCharacterResult.CanFeed && canFeed != FeedCharacterResult.TimeIsNotReliable);
    }

    private void UpdateReceiveRewardButton()
    {
        _getRewardButton.SetActive(MonoSingleton<FeedingController>.Instance.GetFeedableState(_characterName) == FeedableCharacterState.RewardReceived);
        // The gift image and the reward button are exact opposites.
        _imageGift.SetActive(MonoSingleton<FeedingController>.Instance.GetFeedableState(_characterName) != FeedableCharacterState.RewardReceived);
    }

    private void UpdateTimer()
    {
        _timerUpdater.StartUpdater(UpdateTimerText, 0);
    }

    private void UpdateTimerText()
    {
        var endTime = MonoSingleton<FeedingController>.Instance.GetCooldownEnd(_characterName);
        // Example: cooldown end 1000 and server time 940 give a delta of 60, which is shown; at
        // zero or below, the button is refreshed and the timer stops.
        var delta = endTime - GameServer.Instance.GetServerTime().value;
        if (delta > 0)
        {
            _timerText.text = TextUtils.SecondsToText(delta);
        }
        else
        {
            UpdateFeedButton();
            _timerUpdater.StopUpdater();
        }
    }

    private void SetFeedText()
    {
        _timerText.text = "Feed";
    }
}
