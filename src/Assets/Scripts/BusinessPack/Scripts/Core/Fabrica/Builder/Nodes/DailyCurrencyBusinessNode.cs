/*
 * Daily-group node creating a DailyCurrencyBusiness that pays income by level in
 * incomeCurrencyType.
 */
using Assets.Scripts.Cutscene;

namespace Business
{
    [Assets.Scripts.Cutscene.NodeGroup("Daily")]
    public class DailyCurrencyBusinessNode : DailyBusinessNode
    {
        public SoftCurrencyType incomeCurrencyType;
        /// <summary>
        /// Indexed by the item's level, so it needs an entry for every level reached.
        /// </summary>
        public int[] income;

        public override BusinessItem GetBuilding()
        {
            var item = new DailyCurrencyBusiness();
            item.Init(businessName, income, maxLvl, price, maxCount,
                buildType, state, currencyType, incomeCurrencyType, type);
            return item;
        }
    }
}
