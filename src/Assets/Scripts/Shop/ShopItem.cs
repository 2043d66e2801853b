using System;
using System.Collections.Generic;
using UnityEngine;

namespace Shop
{
    /// <summary>
    /// Атрибут, позволяющий связать объект с типом ShopItem и 
    /// типом группы: статическим и динамическим
    /// </summary>
    public class ShopItemAttribute : System.Attribute
    {
        public String groupName;

        public ShopItemAttribute(string name)
        {
            this.groupName = name;
        }
        public class GroupConstants
        {
            public const string ANIMAL_SHOP_ITEM = "Animal";
            public const string BUILDING_SHOP_ITEM = "Building";

        }
    }

    /// <summary>
    /// Базовый класс для магазинных предметов - от животных до декораций
    /// </summary>
    public abstract class ShopItem : ScriptableObject
    {
        // Оосновные параметры
        public string key;
        // Дополнительные награды, будут включены после того, как игрок нажмет "Buy"
        [Header("Additional rewards")]
        public string giftPackName;

        // Статус предмета, передается из вне после чтения с сервера
        [Header("Status")]
        public Status serializedStatus;
        // Статус, получается в скриптах, окончательный этап присваивания.
        [NonSerialized]
        public Status status;

        //Иконка на магазинном слоте
        [Header("Icon")]
        public string iconPrefabPath;
        public string iconPrefabBundleName;

        // Валюта и цена, для покупки
        [Header("Prices")]
        public List<Price> prices = new List<Price>();

        /// <summary>
        /// Тип предмета
        /// </summary>
        public abstract ShopItemType Type { get; }

        // Сцена анимации предмета.
        [Header("Cutscene")]
        public string cutsceneObjectName;
        [HideInInspector]
        public List<Assets.Scripts.Cutscene.ConditionNode> conditions = new List<Assets.Scripts.Cutscene.ConditionNode>();

        /// <summary>
        /// Set only by Buy when the balance is enough. Complete reads it, so calling Complete
        /// before a successful Buy throws.
        /// </summary>
        protected Price m_Price;

        /// <summary>
        /// Показать анимацию
        /// </summary>
        public virtual void ShowCutsene() { }

        /// <summary>
        /// Показать попап
        /// </summary>
        public virtual void ShowPopup() { }

        /// <summary>
        /// Метод вызывается при покупке
        /// </summary>
        /// <param name="price"></param>
        public virtual void Buy(Price price)
        {
            // Only checks the balance. Nothing is deducted until Complete, which may run later
            // from a popup choice.
            if (GameController.Instance.HasCurrencyAmount(price.value, price.currencyType))
            {
                this.m_Price = price;

                ShowCutsene();
            }
            else
            {
                // Marks the shop and this key as the current IAP source before opening the bank
                // popup.
                IapController.Instance.TrackCurrentSource(IAPSource.Shop, key);
                UIMainController.Instance.GetWindow("BankPopup").OpenWindow();
            }
        }

        /// <summary>
        /// Обработка попапа
        /// </summary>
        /// <param name="type"></param>
        public virtual void OnChoise(PopupCallbackType type)
        {
            // Any result other than Accepted is treated as a cancel.
            if (type == PopupCallbackType.Accepted)
            {
                Complete();
            }
            else
            {
                Cancel();
            }
        }

        public virtual void Complete()
        {
            // Example: an animal item with key "cow" is logged as "[animal]cow".
            string logMessage = string.Format("[{0}]{1}", Type, key);
            // The deduction is the only gate. Gifts, the shop record, the save and analytics all
            // run only when it succeeds.
            bool completed = GameController.Instance.TrySubstractCurrency(
                m_Price.value,
                m_Price.currencyType,
                PurchaseCategory.Shop,
                logMessage);

            if (completed)
            {
                //Другие предметы покупки
                Gifts.BasePack pack = GetPack();
                if (pack)
                {
                    pack.ApplyAllGifts();
                }

                // Gifts are applied and the item is recorded before SaveAll, so the save includes
                // both.
                ShopController.Instance.BuyShopItem(key);
                //По  кнопочке покупки, а не в момент просмотра анимации
                Assets.Scripts.Core.StorageController.Instance.SaveAll();
                RanchoBlastAnalytics.RanchoBlastAnalyticsController.Instance.TrackShopPurchase(key, m_Price.value, m_Price.currencyType.ToString(), Type.ToString());
            }
        }

        /// <summary>
        /// Does nothing by default. OnChoise calls it for every result that is not Accepted.
        /// </summary>
        public virtual void Cancel()
        {

        }

        /// <summary>
        /// То, что выполниться, если предмет был куплен. Пока не используется.
        /// </summary>
        public virtual void BoughtAction()
        {

        }

        /// <summary>
        /// Префаб иконки
        /// </summary>
        /// <returns></returns>
        public virtual UnityEngine.Object GetIconPrefab()
        {
            return AssetBundlesLoader.Instance.GetBundleAsset<UnityEngine.Object>(iconPrefabBundleName, iconPrefabPath);
        }

        /// <summary>
        /// Иконка спрайта
        /// </summary>
        /// <returns></returns>
        public virtual Sprite GetIconSprite()
        {
            // Subclasses that use sprite icons must override this. The base only provides prefab
            // icons through GetIconPrefab.
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Получает пак с наградами если он есть
        /// </summary>
        /// <returns></returns>
        public virtual Gifts.BasePack GetPack()
        {
            // Returns null when the AllGiftsPacks asset is not available. Otherwise the lookup by
            // giftPackName decides the result.
            Gifts.AllGiftsPacks allGiftsPacks = AssetBundlesLoader.Instance.GetAllGiftsPacksAsset(null, "AllGiftsPacks");
            return allGiftsPacks == null ? null : allGiftsPacks.GetPack(giftPackName);
        }

        /// <summary>
        /// Локализованный текст описания
        /// </summary>
        public virtual string LocalizedShopItemDescription
        {
            // Empty unless a subclass overrides it.
            get { return string.Empty; }
        }

        /// <summary>
        /// Локализованный текст сообщения о покупке
        /// </summary>
        public virtual string LocalizedBoughtText
        {
            get { return string.Empty; }
        }
    }
}
