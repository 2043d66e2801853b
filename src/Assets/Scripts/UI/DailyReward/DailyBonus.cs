/*
 * CheckDailyBonus turns times into day numbers by dividing seconds by the length of a day, then
 * compares today with the day of the last show. It picks the run day and marks every configured
 * reward Completed, Actual or Next. It saves the day and show time before opening the bonus window
 * with the list and current reward.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core;
using UnityEngine;

public enum DailyBonusDayState
{
    Completed,
    Actual,
    Next
}

// The daily bonus of the farm scene: once a calendar day it opens the bonus window with the next day's reward;
// a missed day starts the run again at day 1.
public class DailyBonus : MonoSingleton<DailyBonus>
{
    [Serializable]
    public class DayReward
    {
        public RewardType type;
        public int amount;
        public Sprite icon;
    }

    public List<DayReward> rewards = new List<DayReward>();

    public void CheckDailyBonus(int absenceInMinutes, int lastBonusDay, int lastShowTime)
    {
        var now = DateTimeUtils.GetCurrentTime();
        var today = now / DateTimeUtils.SECONDS_IN_DAY;
        var lastShowDay = lastShowTime / DateTimeUtils.SECONDS_IN_DAY;
        // Nothing happens with no rewards or when the bonus was already shown today; a
        // lastShowTime of 0 or less counts as never shown.
        if (rewards.Count == 0 || (lastShowTime > 0 && lastShowDay >= today))
        {
            return;
        }
        // E.g. with 7 rewards, a show yesterday at lastBonusDay 3 gives day 4. After day 7, after
        // a gap of two or more days, or on a first show, the run restarts at day 1.
        var day = lastShowTime > 0 && lastShowDay == today - 1 && lastBonusDay < rewards.Count ? lastBonusDay + 1 : 1;

        var days = new List<DailyBonusRewardData>();
        BaseReward current = null;
        for (int i = 0; i < rewards.Count; i++)
        {
            var reward = BaseReward.CreateRewardByType(rewards[i].type, rewards[i].amount);
            // E.g. on day 3, rewards 1 and 2 are Completed, reward 3 is Actual and is handed to
            // the window as the current reward, and the rest are Next.
            var state = i + 1 < day ? DailyBonusDayState.Completed : i + 1 == day ? DailyBonusDayState.Actual : DailyBonusDayState.Next;
            if (state == DailyBonusDayState.Actual)
            {
                current = reward;
            }
            days.Add(new DailyBonusRewardData(reward.GetUIText(), state, i + 1, rewards[i].icon));
        }

        var progress = StorageController.Instance.Progress;
        progress.LastDailyBonusDay = day;
        progress.LastDailyBonusShowTime = now;
        // The day and time are saved before the window opens, so a second check on the same day
        // returns early.
        StorageController.Instance.SaveAll();

        UIMainController.Instance.GetWindow<UIDailyBonusWindow>(UIConstants.WINDOW_DAILY_BONUS)
            .OpenWindow(new DailyBonusWindowContent(days, current));
    }
}
