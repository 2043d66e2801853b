/*
 * A daily business whose action only records an analytics event; Init copies its settings and
 * loads the prefab.
 */
namespace Business
{
    public class DailyActionBusiness : DailyBusinessItem
    {
        public DailyActionBusiness()
        {
        }

        public virtual void Init(string name, int maxLvl, int price, int maxCount,
            BusinessItem.BuildType buildType, BusinessItem.State state, SoftCurrencyType currencyType, BusinessItem.Type type)
        {
			this.name = name;
            this.price = price;
            this.maxLvl = maxLvl;
            this.maxCount = maxCount;
            this.buildType = buildType;
            this.state = state;
            this.currencyType = currencyType;
            this.type = type;
            // Runs last because InitPrefab looks up the prefab by the name set above.
            InitPrefab();
        }

        public override string GetCloudInfo()
        {
            return string.Empty;
        }
    }
}
