/*
 * Shows one shop item in a row of three slots. Each refresh hides all three status panels and then
 * shows the one that matches the item's status. It picks a side or middle background from the slot
 * index and wires either the price buttons or the bought button. SetBackAndUpdate stores the slot
 * index and refreshes, and OnChoise passes the item's key to the parent container.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Shop
{
    public class UIShopItem : UIObject<ShopItem>
    {
        public UIShopItemContainer parentContainer;
        public UIPrice[] prices;
        Status status;
		public UIShopStatus lockedStatus;
		public UIShopStatus unlockedStatus;
		public UIShopStatus boughtStatus;

        public Button boughtButton;
        public TMPro.TMP_Text boughtButtonText;

		public Sprite sideUnlocked;
		public Sprite sideLocked;
		public Sprite middleUnlocked;
		public Sprite middleLocked;
		/// <summary>
		/// The slot's position within a page of PAGE_SIZE slots; 0 and PAGE_SIZE - 1 are the two
		/// edge slots.
		/// </summary>
		int num;
		const int PAGE_SIZE = 3;

        protected override void OnOriginSet()
        {
			// All panels are hidden first, so only the panel for the current status stays visible
			// after a status change.
			boughtStatus.Disable();
			unlockedStatus.Disable();
			lockedStatus.Disable();
            status = Origin.status;

			Transform icon = (Origin.GetIconPrefab() as GameObject).transform;
			switch(status)
			{
			case Status.locked:
				lockedStatus.SetStatus(status, icon);
				// With PAGE_SIZE 3, slots 0 and 2 get the side sprite and slot 1 gets the middle
				// one; slot 2 is also mirrored by the -1 x scale.
				lockedStatus.back.sprite = (num == 0 || num == PAGE_SIZE - 1) ? sideLocked : middleLocked;
				lockedStatus.back.rectTransform.localScale = num == PAGE_SIZE - 1 ? new Vector3(-1,1,1) : Vector3.one;
				break;
			case Status.unlocked:
				unlockedStatus.SetStatus(status, icon);
				// The unlocked state uses the locked background sprites; only the bought state
				// uses the unlocked ones.
				unlockedStatus.back.sprite = (num == 0 || num == PAGE_SIZE - 1) ? sideLocked : middleLocked;
				unlockedStatus.back.rectTransform.localScale = num == PAGE_SIZE - 1 ? new Vector3(-1,1,1) : Vector3.one;
                SetPrices();
				break;
			case Status.bought:
				boughtStatus.SetStatus(status, icon);
				boughtStatus.back.sprite = (num == 0 || num == PAGE_SIZE - 1) ? sideUnlocked : middleUnlocked;
				boughtStatus.back.rectTransform.localScale = num == PAGE_SIZE - 1 ? new Vector3(-1,1,1) : Vector3.one;
                SetBoughtButton();
				break;
			}

           
        }

        void SetBoughtButton()
        {
            boughtButtonText.text = Origin.LocalizedBoughtText;
            // Old listeners are removed first, so refreshing several times does not stack click
            // handlers.
            boughtButton.onClick.RemoveAllListeners();
            boughtButton.onClick.AddListener(() =>
            {
                this.Origin.BoughtAction();
            });
        }

        void SetPrices()
        {
            for (int i = 0; i < prices.Length; i++)
            {
                int index = i;
                var ui = prices[index];
                // Price widgets beyond the item's price count are hidden; each click closure holds
                // its own price local.
                if (i < Origin.prices.Count)
                {
                    var price = Origin.prices[index];
                    ui.button.onClick.RemoveAllListeners();
                    ui.gameObject.SetActive(true);
                    ui.price = price;
                    ui.icon.sprite = price.GetIcon();
                    ui.priceText.text = price.value.ToString();
                    ui.button.onClick.AddListener(() =>
                    {
                        Origin.Buy(price);
                    });
                }
                else
                {
                    ui.gameObject.SetActive(false);
                }
            }
        }

        public void OnChoise()
        {
            parentContainer.OnChoise(Origin.key, this);
        }

		/// <summary>
		/// Sets the slot index, then rebuilds the view so the background matches the new position.
		/// </summary>
		public void SetBackAndUpdate(int number)
		{
			num = number;
			OnOriginSet();
		}

	    public override void Reset()
	    {
	        base.Reset();
	    }
    }
}
