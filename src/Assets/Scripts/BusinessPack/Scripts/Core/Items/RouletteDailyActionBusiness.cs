/*
 * A daily action business whose cloud shows Ready or NotReady. Init repeats the base assignments
 * without calling the base Init, and Action and CloudAction add nothing to the inherited behavior.
 */
using Business;

namespace Business
{
    public class RouletteDailyActionBusiness : DailyActionBusiness
    {
        public RouletteDailyActionBusiness()
        {
        }

        public override void Init(string name, int maxLvl, int price, int maxCount,
            BusinessItem.BuildType buildType, BusinessItem.State state, SoftCurrencyType currencyType,
            BusinessItem.Type type)
        {
            this.name = name;
            this.price = price;
            this.maxLvl = maxLvl;
            this.maxCount = maxCount;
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
            // Ready comes from DailyBusinessItem, so reading the cloud text can reset the daily
            // counter.
            if(Ready())
                return "Ready";
            return "NotReady";
        }

        public override void CloudAction()
        {
            base.CloudAction();
        }

    }
}
