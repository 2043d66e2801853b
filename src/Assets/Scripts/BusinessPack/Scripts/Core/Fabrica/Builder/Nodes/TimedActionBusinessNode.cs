/*
 * Timed-group node creating a TimedActionBusiness; time is passed on as its per-level wait array.
 */
using Assets.Scripts.Cutscene;

namespace Business
{
    [Assets.Scripts.Cutscene.NodeGroup("Timed")]
    public class TimedActionBusinessNode : TimedBusinessNode
    {
        public override BusinessItem GetBuilding()
        {
            var item = new TimedActionBusiness();
            item.Init(businessName, time, maxLvl, price, buildType, state, currencyType, type);
            return item;
        }
    }
}
