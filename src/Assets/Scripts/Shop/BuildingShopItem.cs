/*
 * Shop item for a building skin, typed as decor. Buy checks the balance itself, stores the price,
 * starts a cutscene from the Shop/Cutscenes folder and then calls Complete, which charges the
 * currency and applies rewards. Without enough currency it records the shop as the purchase source
 * and opens the bank popup. ShowPopup subscribes to the customize window's choice event, and
 * OnChoise handles the choice and then unsubscribes.
 */
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using Gifts;
using UnityEngine;

namespace Shop
{
    [CreateAssetMenu(menuName = "Shop/BuildingShopItem")]
    public class BuildingShopItem : ShopItem
    {
        public string buildingName;
        public string skinName;

        public override ShopItemType Type { get { return ShopItemType.decor; } }

        public override string LocalizedShopItemDescription
        {
            get
            {
                // The description key is built from the item key, so key "barn" reads
                // "barn.Description" from the Shop table.
                return Language.Get(key + ".Description", "Shop");
            }
        }

        public override string LocalizedBoughtText
        {
            get
            {
                return Language.Get("Buildings.Bought", "Shop");
            }
        }

        public override void ShowCutsene()
        {
            ActionManager.Instance.ReadFromScriptableObject("Shop/Cutscenes", cutsceneObjectName, new Quest(), true);
            ActionManager.Instance.Start();
        }

        public override void ShowPopup()
        {
            UICustomizeBuildingShopWindow win = UIMainController.Instance.GetWindow<UICustomizeBuildingShopWindow>("CustomizeBuildingShop");
            win.OnChoise += OnChoise;
        }

        public override void OnChoise(PopupCallbackType type)
        {
            base.OnChoise(type);
            // The same window is fetched by name again so this handler can be removed; left
            // attached, a later choice would run Complete or Cancel again.
            UICustomizeBuildingShopWindow win = UIMainController.Instance.GetWindow<UICustomizeBuildingShopWindow>("CustomizeBuildingShop");
            win.OnChoise -= OnChoise;
        }

        public override void Buy(Price price)
        {
            if (GameController.Instance.HasCurrencyAmount(price.value, price.currencyType))
            {
                // The price must be stored before Complete, which reads m_Price for the amount and
                // currency to subtract.
                this.m_Price = price;

                ShowCutsene();
                Complete();
            }
            else
            {
                IapController.Instance.TrackCurrentSource(IAPSource.Shop, key);
                UIMainController.Instance.GetWindow("BankPopup").OpenWindow();
            }
        }

        public override void Complete()
        {
            base.Complete();
        }

        private void UnlockSkin()
        {
            //разлочить
            Building building = GameController.Instance.Locations.GetBuildingByName(buildingName);
            if (building.SkinOptions.ContainsKey(skinName))
            {
                BuildingSkinOption skin = building.SkinOptions[skinName];
                skin.status = Status.unlocked;
                skin.Purchased = true;
            }
        }
    }
}
