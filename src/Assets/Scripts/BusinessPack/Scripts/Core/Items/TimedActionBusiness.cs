/*
 * A timed business whose action only records the analytics event; Init copies the settings,
 * including the per-level wait array, then loads the prefab by name.
 */
namespace Business
{
    public class TimedActionBusiness : TimedBusinessItem
    {
        public TimedActionBusiness()
        {
        }

        public virtual void Init(string name, int[] time, int maxLvl, int price,
            BusinessItem.BuildType buildType, BusinessItem.State state, SoftCurrencyType currencyType, BusinessItem.Type type)
        {
			this.name = name;
            this.price = price;
            this.maxLvl = maxLvl;
            this.time = time;
            this.buildType = buildType;
            this.state = state;
            this.currencyType = currencyType;
            this.type = type;
            InitPrefab();
        }

        public override void Action()
        {
            base.Action();
        }

        public override string GetCloudInfo()
        {
			// This kind shows no cloud text; Ready still follows the timer in TimedBusinessItem.
			return  string.Empty;
        }

        public override void CloudAction()
        {
            base.CloudAction();
        }
    }
}
