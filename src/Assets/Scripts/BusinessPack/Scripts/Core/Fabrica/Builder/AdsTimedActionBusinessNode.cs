/*
 * Settings node creating an AdsTimedActionBusiness from the same fields a TimedActionBusinessNode
 * passes.
 */
using Assets.Scripts.Cutscene;

namespace Business
{
    public class AdsTimedActionBusinessNode : TimedActionBusinessNode
    {
        public override BusinessItem GetBuilding()
        {
            var item = new AdsTimedActionBusiness();
            item.Init(businessName, time, maxLvl, price, buildType, state, currencyType, type);
            
            return item;
        }
    }
}
