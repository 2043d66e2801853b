/*
 * A daily business that pays a per-level amount of incomeCurrencyType, up to maxCount times a day,
 * through Action or its cloud.
 */
using Business;
using UnityEngine;

namespace Business
{
    public class DailyCurrencyBusiness : DailyBusinessItem
    {
        public SoftCurrencyType incomeCurrencyType;
        public int[] income;

        public DailyCurrencyBusiness()
        {
        }


        public void Init(string name, int[] income, int maxLvl, int price, int maxCount,
            BusinessItem.BuildType buildType, BusinessItem.State state, SoftCurrencyType currencyType,
            SoftCurrencyType incomeCurrencyType, BusinessItem.Type type)
        {
            this.name = name;
            this.price = price;
            this.income = income;
            this.maxLvl = maxLvl;
            this.maxCount = maxCount;
            this.buildType = buildType;
            this.state = state;
            this.currencyType = currencyType;
            this.incomeCurrencyType = incomeCurrencyType;
            this.type = type;
            InitPrefab();
        }

        public override void Action()
        {
            GetIncome();
            base.Action();
        }

        public void GetIncome()
        {
            // With income {10, 20}, level 1 and maxCount 2, this pays 20 twice a day, and a third
            // call that day does nothing.
            if (Ready())
            {
                activeCloud = false;
                MonoSingleton<GameController>.Instance.AddCurrency(income[level], incomeCurrencyType);
                counter++;
            }
        }

        public override string GetCloudInfo()
        {
            // The cloud shows the amount a collection would pay now, or Not ready! once the day's
            // uses are spent.
            if(Ready())
                return income[level].ToString();
            return "Not ready!";
        }

        public override void CloudAction()
        {
            GetIncome();
            base.Action();
        }
    }
}
