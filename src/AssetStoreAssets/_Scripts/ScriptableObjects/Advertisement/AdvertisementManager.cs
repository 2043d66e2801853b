/*
 * A singleton that shows rewarded videos through IronSource.Agent, keeps a play record for each
 * PlayType and grants the reward that the settings give that type. Init loads the settings and
 * subscribes to the rewarded, closed and show-failed events, and OnDestroy unsubscribes from the
 * same three. ShowImmediately stores the play type and clears _rewarded before showing, so the
 * later callbacks know which record to update and whether a close was a skip. Lookups call
 * FillDefaultList, which adds a record for each PlayType that has none.
 */
using System;
using System.Collections.Generic;
using System.Linq;

// Rewarded video ads (ironSource, once Supersonic): the reward of each play type, its cooldown and the play log that AdvertisementData saves.
public class AdvertisementManager : MonoSingleton<AdvertisementManager>
{
    public AdvertisementSettings settings;
    public List<AdvertisementData.SAdvertisement> advertisements = new List<AdvertisementData.SAdvertisement>();
    public bool isFilled;
    public PlayType playType;

    public event Action OnRewardComplete;
    public event Action OnRewardFail;
    public event Action OnRewardSkip;

    private bool _rewarded;

    public bool IsReady
    {
        get { return IronSource.Agent.isRewardedVideoAvailable(); }
    }

    protected override void Init()
    {
        base.Init();
        settings = ResourceManager.GetAdvertisementSettings();
        IronSourceEvents.onRewardedVideoAdRewardedEvent += OnVideoRewarded;
        IronSourceEvents.onRewardedVideoAdClosedEvent += OnVideoClosed;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += OnVideoFailed;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        IronSourceEvents.onRewardedVideoAdRewardedEvent -= OnVideoRewarded;
        IronSourceEvents.onRewardedVideoAdClosedEvent -= OnVideoClosed;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent -= OnVideoFailed;
    }

    public void FillDefaultList()
    {
        foreach (PlayType type in Enum.GetValues(typeof(PlayType)))
        {
            if (!advertisements.Any(x => x.playType == type))
            {
                advertisements.Add(new AdvertisementData.SAdvertisement { playType = type });
            }
        }
        isFilled = true;
    }

    public bool IsReadyByTime(PlayType type)
    {
        // With no settings the cooldown is 0, so every type is ready; otherwise a type is ready
        // once the time since its last rewarded play reaches its cooldown, e.g. last play at 1000
        // with cooldown 300 is ready from 1300 on.
        int cooldown = settings == null ? 0 : settings.GetTime(type);
        return DateTimeUtils.GetCurrentTime(true) - GetAdvertisement(type).time >= cooldown;
    }

    public void Show(PlayType type)
    {
        ShowImmediately(type, null);
    }

    public void ShowImmediately(PlayType type, string placementName)
    {
        playType = type;
        // Cleared here so that OnVideoClosed raises OnRewardSkip unless OnVideoRewarded has run
        // for this show.
        _rewarded = false;
        IronSource.Agent.showRewardedVideo(placementName);
    }

    private AdvertisementData.SAdvertisement GetAdvertisement(PlayType type)
    {
        // Filling first lets First find a record for every declared PlayType instead of throwing
        // on a type that has never been played.
        FillDefaultList();
        return advertisements.First(x => x.playType == type);
    }

    private void OnVideoRewarded(string placementName)
    {
        _rewarded = true;

        var played = GetAdvertisement(playType);
        int now = DateTimeUtils.GetCurrentTime(true);
        // todayPlayed counts plays on the calendar date of the previous play: the same date adds
        // one, a new date restarts the count at 1.
        bool sameDay = DateTimeUtils.UnixTimeToDateTime(played.time).Date == DateTimeUtils.UnixTimeToDateTime(now).Date;
        played.todayPlayed = sameDay ? played.todayPlayed + 1 : 1;
        played.time = now;
        advertisements[advertisements.FindIndex(x => x.playType == playType)] = played;

        // Rewards are looked up by the play type's numeric value; a type past the end of the
        // settings list gets no reward but still raises OnRewardComplete.
        if (settings != null && settings.advertisementSettings.Count > (int)playType)
        {
            var item = settings.advertisementSettings[(int)playType];
            BaseReward.CreateRewardByType(item.type, item.value).ReceiveReward();
        }

        if (OnRewardComplete != null)
        {
            OnRewardComplete();
        }
    }

    private void OnVideoClosed()
    {
        if (!_rewarded && OnRewardSkip != null)
        {
            OnRewardSkip();
        }
    }

    private void OnVideoFailed(string error)
    {
        if (OnRewardFail != null)
        {
            OnRewardFail();
        }
    }
}
