/*
 * View for one business item in the store. UpdateSlotInfo sets texts and button visibility from
 * the item's state. While the item is built, Update refreshes the countdown for timed items, or
 * the availability note for daily items, every frame. The Buy, Move, MakeAction and ReBuild
 * handlers pass the item they receive to BusinessStore.Instance.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Business
{
    public class UISlot : MonoBehaviour
    {
        public TextMeshProUGUI price, title, description, accessInforamtion;
        public Button buyBtn, moveBtn, incomeBtn, reBuildBtn;
        public GameObject buyBtnObj, moveBtnObj, incomeBtnObj, reBuildBtnObj, coin;
        public Image icon, typeIcon;
        public BusinessItem item;

        static List<UISlot> _slotsList;

        private void Update()
        {
            if (item != null && item.state == BusinessItem.State.Built)
            {
                if (item is TimedBusinessItem)
                {
                    TimedBusinessItem timedItem = (TimedBusinessItem)item;
                    // Remaining seconds equal the duration for the current level minus the time
                    // elapsed since startTime. For example, time[level] = 3600 with 600 elapsed
                    // leaves 3000.
                    var currentTime = timedItem.time[timedItem.level] - ((int)DateTimeUtils.GetCurrentTime(true) - timedItem.startTime);
                    if (currentTime > 0)
                    {
                        // Integer split into h:m:s without zero padding. For example, 3725 gives
                        // 1, 2 and 5, shown as "1:2:5".
                        int hours = currentTime / 60 / 60;
                        int minute = (int)((currentTime % 3600) / 60);
                        int second = (int)((currentTime % 3600) % 60);

                        accessInforamtion.text = hours + ":" + minute + ":" + second;
                        // The income button stays hidden while the countdown runs.
                        if (incomeBtnObj.activeInHierarchy)
                        {
                            incomeBtnObj.SetActive(false);
                        }
                    }
                    else
                    {
                        // At zero or below, the button is shown again. The text is cleared only
                        // when the button was not active in the hierarchy, so this runs once per
                        // transition while its parents are active.
                        if (!incomeBtnObj.activeInHierarchy)
                        {
                            incomeBtnObj.SetActive(true);
                            accessInforamtion.text = string.Empty;
                        }
                    }
                }
                else if (item is DailyBusinessItem)
                {
                    DailyBusinessItem dailyItem = (DailyBusinessItem)item;
                    // Daily items only show a note when Ready() is false. The income button is
                    // left as UpdateSlotInfo set it.
                    if (!dailyItem.Ready())
                    {
                        accessInforamtion.text = "Today is no longer available";
                    }
                    else
                    {
                        accessInforamtion.text = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Acts on the item passed in, which can differ from the slot's item field.
        /// </summary>
        public void Buy(BusinessItem item)
        {
            BusinessStore.Instance.Buy(item);
        }

        public void Move(BusinessItem item)
        {
            BusinessStore.Instance.Move(item);
        }

        public void MakeAction(BusinessItem item)
        {
            BusinessStore.Instance.MakeAction(item);
        }

        public void ReBuild(BusinessItem item)
        {
            BusinessStore.Instance.ReBuild(item);
        }

        /// <summary>
        /// Only sets the widgets for the current state, so it has to be called again after the
        /// state changes. Update later overrides the income button for timed items.
        /// </summary>
        public void UpdateSlotInfo()
        {
            switch (item.state)
            {
                // Locked: no buttons and no coin, only the word "Locked" in place of a price.
                case BusinessItem.State.Locked:
                    {
                        price.text = "Locked";
                        accessInforamtion.text = string.Empty;
                        moveBtnObj.SetActive(false);
                        buyBtnObj.SetActive(false);
                        reBuildBtnObj.SetActive(false);
                        incomeBtnObj.SetActive(false);
                        coin.SetActive(false);
                        break;
                    }
                // Available: shows the price with the coin and the buy button.
                case BusinessItem.State.Available:
                    {
                        price.text = item.price.ToString();
                        accessInforamtion.text = string.Empty;
                        moveBtnObj.SetActive(false);
                        buyBtnObj.SetActive(true);
                        reBuildBtnObj.SetActive(false);
                        incomeBtnObj.SetActive(false);
                        coin.SetActive(true);
                        break;
                    }
                // AvailableFree: shows only the rebuild button, with no price.
                case BusinessItem.State.AvailableFree:
                    {
                        price.text = string.Empty;
                        accessInforamtion.text = string.Empty;
                        moveBtnObj.SetActive(false);
                        buyBtnObj.SetActive(false);
                        reBuildBtnObj.SetActive(true);
                        incomeBtnObj.SetActive(false);
                        coin.SetActive(false);
                        break;
                    }
                // Built: shows move and income.
                case BusinessItem.State.Built:
                    {
                        price.text = string.Empty;
                        accessInforamtion.text = string.Empty;
                        moveBtnObj.SetActive(true);
                        buyBtnObj.SetActive(false);
                        reBuildBtnObj.SetActive(false);
                        incomeBtnObj.SetActive(true);
                        coin.SetActive(false);
                        break;
                    }
                default:
                    {
                        // Unknown states leave every widget unchanged and are logged only in debug
                        // mode.
                        if(ResourceManager.GetGeneralSettings().DebugMode)
                            Debug.Log("Wrong Item State");
                        break;
                    }
            }
        }
    }
}
