/*
 * A timed business that, when ready, pays income[level] of incomeCurrencyType and restarts its
 * wait. The payment goes to GameController at once, while a DOTween tween counts the currency
 * label up from the old total. Init caches the GameUI currency controller, so that window must
 * exist when these items are created.
 */
using Business;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Business
{
    public class TimedCurrencyBusiness : TimedBusinessItem
    {
        public SoftCurrencyType incomeCurrencyType;
        public int[] income;
        private UICurrencyController currencyController;

        public TimedCurrencyBusiness()
        {
        }

        public void Init(string name, int[] income, int[] time, int maxLvl, int price,
            BusinessItem.BuildType buildType, BusinessItem.State state, SoftCurrencyType currencyType, SoftCurrencyType incomeCurrencyType, BusinessItem.Type type)
        {
            this.name = name;
            this.price = price;
            this.income = income;
            this.time = time;
            this.maxLvl = maxLvl;
            this.buildType = buildType;
            this.state = state;
            this.currencyType = currencyType;
            this.incomeCurrencyType = incomeCurrencyType;
            this.type = type;
            
            currencyController = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").currencyController;
            InitPrefab();
        }

        public override void Action()
        {
            GetIncome();
            base.Action();
        }

        public void GetIncome()
        {
            if (Ready())
            {
                var currentCurrencyCount = MonoSingleton<GameController>.Instance.GetCurrency(incomeCurrencyType);
                var newCurrencyCount = income [level];
                // The count-up takes 0.05 seconds per unit, so an income of 100 animates over 5
                // seconds.
                var animTime = income[level] * 0.05f;
                var currencyItem = currencyController.GetCurrencyItem (incomeCurrencyType);
                // The label runs from the total before payment to that total plus the income,
                // writing each tween step as text.
                var groupTween = DOTween.To (() => currentCurrencyCount, 
                    x => 
                    {
                        currencyItem.SetText(x.ToString());
                    }, currentCurrencyCount + newCurrencyCount, animTime);
                
                MonoSingleton<GameController>.Instance.AddCurrency(newCurrencyCount, incomeCurrencyType);
                // Restarting startTime keeps Ready false until a full wait passes again;
                // OnBuildAction sets it the same way on the first build.
                startTime = DateTimeUtils.GetCurrentTime(true);
                activeCloud = false;
            }
        }

        public override string GetCloudInfo()
        {
            if(Ready())
                return income[level].ToString();
            return "Not ready!";
        }

        public override void CloudAction()
        {
            GetIncome();
            base.CloudAction();
        }
    }
}
