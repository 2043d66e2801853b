/*
 * Shows the daily bonus window: a row of day entries plus the current day's reward, which is
 * granted and passed to the reward displayer when the player collects it or presses escape. Data
 * comes either as a DailyBonusWindowContent passed to OpenWindow(object) or through an earlier
 * SetData call. SetData reuses row items across openings and creates new ones only when more days
 * arrive than before. The two data classes are read-only carriers filled by their constructors.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIDailyBonusWindow : UIBaseWindow
{
    [SerializeField]
    private Transform _container;
    [SerializeField]
    private UIDailyBonusReward _prefab;
    private BaseReward _currentReward;
    private readonly List<UIDailyBonusReward> _rewardItems = new List<UIDailyBonusReward>();
    /// <summary>
    /// Stored by SetData and invoked from the parameterless OpenWindow; a SetData call without a
    /// callback clears it.
    /// </summary>
    private System.Action _openedCallBack;
    
    public override void OpenWindow(object paramsData = null)
    {
        base.OpenWindow(paramsData);
        base.OpenWindow();
        var content = paramsData as DailyBonusWindowContent;
        // Without content, the window keeps whatever data the rows and reward already hold.
        if (content == null)
            return;
        SetData(content.DaysData, content.CurrentDayReward);
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        if (_openedCallBack != null)
            _openedCallBack();
    }

    public void SetData(List<DailyBonusRewardData> data, BaseReward reward, System.Action openedCallBack = null)
    {
        _openedCallBack = openedCallBack;
        _currentReward = reward;
        for (var i = 0; i < data.Count; i++)
        {
            // For example, 7 days after an earlier 5-day call creates 2 new items. A 3-day call
            // reuses the first 3 items and leaves items 4 and 5 holding their old data.
            if (_rewardItems.Count < i + 1)
            {
                var item = Instantiate(_prefab);
                item.transform.SetParent(_container);
                item.transform.localScale = Vector3.one;
                _rewardItems.Add(item);
            }
            _rewardItems[i].SetData(data[i]);
        }
    }

    public void CollectRewardButtonClick()
    {
        var rewardDisplayer = UIMainController.Instance.GetWindow<RewardDisplayer>("RewardDisplayer");
        // The reward is granted before it is queued for display; this needs SetData to have set
        // _currentReward.
        _currentReward.ReceiveReward();
        rewardDisplayer.QueueRewardsList(new List<BaseReward> { _currentReward });
        CloseWindow();
    }

    /// <summary>
    /// Escape collects the reward rather than dismissing the window without it.
    /// </summary>
    public override void TryCloseWindowByEscapeButton()
    {
        CollectRewardButtonClick();
    }
}

public class DailyBonusWindowContent
{
    public List<DailyBonusRewardData> DaysData { get; private set; }

    public BaseReward CurrentDayReward { get; private set; }

    public DailyBonusWindowContent(List<DailyBonusRewardData> daysData, BaseReward currentDayReward)
    {
        DaysData = daysData;
        CurrentDayReward = currentDayReward;
    }
}

public class DailyBonusRewardData
{
    public string RewardUiText { get; private set; }

    public DailyBonusDayState RewardUiState { get; private set; }

    public int Day { get; private set; }

    public Sprite Icon { get; private set; }

    public DailyBonusRewardData(string rewardUiText, DailyBonusDayState state, int day, Sprite icon)
    {
        RewardUiText = rewardUiText;
        RewardUiState = state;
        Day = day;
        Icon = icon;
    }

}
