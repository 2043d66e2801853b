/*
 * Timed-group node creating a TimedCurrencyBusiness whose per-level income and time arrays are
 * both indexed by level.
 */
using Assets.Scripts.Cutscene;

namespace Business
{
    [Assets.Scripts.Cutscene.NodeGroup("Timed")]
    public class TimedCurrencyBusinessNode : TimedBusinessNode
    {
        public SoftCurrencyType incomeCurrencyType;
        public int[] income;

        public override BusinessItem GetBuilding()
        {
            var item = new TimedCurrencyBusiness();
            item.Init(businessName, income, time, maxLvl, price,
                buildType, state, currencyType, incomeCurrencyType, type);
            return item;
        }
    }
}
