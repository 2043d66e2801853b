/*
 * Mirrors the build manager's business items into the save and back. Update writes one entry per
 * item, filling startTime only for timed items and counter and day only for daily ones; Apply
 * finds each item by name and copies the same fields back, choosing the extra fields by the item's
 * runtime type.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BusinessData : BaseData
{
    [Serializable]
    public struct BusinessItem
    {
        public string name;
        public Business.BusinessItem.State state;
        public int startTime;
        public int counter;
        public int day;
        public int buildZoneID;
        public int level;
        public int currentProgress;
    }

    public bool available = false;
    public bool upgradeFUEWatched = false;
    public List<BusinessItem> business = new List<BusinessItem>();

    public override void Update()
    {
        // Without a GameController, a BuildManager or its items, Update returns and the previous
        // entries stay.
        var buildManager = GameController.HasInstance ? GameController.Instance.BuildManager : null;
        if (buildManager == null || buildManager.items == null)
            return;

        available = buildManager.available;
        business.Clear();
        foreach (var item in buildManager.items)
        {
            var timed = item as Business.TimedBusinessItem;
            var daily = item as Business.DailyBusinessItem;
            // Fields that an item's type lacks are stored as 0; for example, a daily item saves
            // startTime 0.
            business.Add(new BusinessItem
            {
                name = item.name, state = item.state, buildZoneID = item.buildZoneID, level = item.level,
                startTime = timed != null ? timed.startTime : 0,
                counter = daily != null ? daily.counter : 0,
                day = daily != null ? daily.day : 0
            });
        }
    }

    public override void Apply()
    {
        // Unlike Update, Apply reads GameController.Instance without a HasInstance check, so it
        // needs the controller and its BuildManager in place.
        var buildManager = GameController.Instance.BuildManager;
        buildManager.available = available;
        foreach (var saved in business)
        {
            var item = buildManager.GetItemWithName(saved.name);
            // Saved names with no matching item are skipped.
            if (item == null)
                continue;

            item.state = saved.state;
            item.buildZoneID = saved.buildZoneID;
            item.level = saved.level;
            var timed = item as Business.TimedBusinessItem;
            if (timed != null)
                timed.startTime = saved.startTime;
            var daily = item as Business.DailyBusinessItem;
            if (daily != null)
            {
                daily.counter = saved.counter;
                daily.day = saved.day;
            }
        }
    }
}
