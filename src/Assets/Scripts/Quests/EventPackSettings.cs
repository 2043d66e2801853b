/*
 * SetCondition adds one PeriodCondition to the pack for each period whose id matches, so two
 * entries give two conditions. Each condition recomputes its state from the current time on
 * Update. A start or end of 0 or less leaves that side of the window open.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using UnityEngine;

// The time window in which each event pack runs; a pack without an entry runs always.
public class EventPackSettings : ScriptableObject
{
    [Serializable]
    public class EventPackPeriod
    {
        public string eventPackId;
        public int startTime;
        public int endTime;
    }

    public List<EventPackPeriod> eventPacks = new List<EventPackPeriod>();

    public void SetCondition(EventPack eventPack)
    {
        foreach (var period in eventPacks)
        {
            if (period.eventPackId == eventPack.Id)
            {
                eventPack.Conditions.Add(new PeriodCondition(period));
            }
        }
    }

    private class PeriodCondition : ActionConditionBase
    {
        private readonly EventPackPeriod _period;

        public PeriodCondition(EventPackPeriod period)
        {
            _period = period;
        }

        public override void Update()
        {
            int now = DateTimeUtils.GetCurrentTime(true);
            // E.g. startTime 100 and endTime 200 give true for now 100 to 199; the end itself is
            // excluded.
            _state = (_period.startTime <= 0 || now >= _period.startTime) && (_period.endTime <= 0 || now < _period.endTime);
        }
    }
}
