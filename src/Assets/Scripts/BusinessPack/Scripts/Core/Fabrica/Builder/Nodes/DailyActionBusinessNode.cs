/*
 * Daily-group node creating a DailyActionBusiness from its fields, including the per-day use limit
 * maxCount.
 */
using Assets.Scripts.Cutscene;

namespace Business
{
    [Assets.Scripts.Cutscene.NodeGroup("Daily")]
    public class DailyActionBusinessNode : DailyBusinessNode
    {
        public override BusinessItem GetBuilding()
        {
            var item = new DailyActionBusiness();
            item.Init(businessName, maxLvl, price, maxCount, buildType,
                state, currencyType, type);
            return item;
        }
    }
}
