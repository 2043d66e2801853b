/*
 * Builds the business store UI: one slot per BuildManager item, cloned from a template and filled
 * with localized texts, a price and icons. Slot buttons call the slot's own handlers with its
 * current item. Buy, ReBuild and Move close the journal window and hand the item to BuildManager
 * for placement. BuildManager.Init can replace its items, so UpdateStoreInfo re-finds each slot's
 * item by name before refreshing it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Business
{
    public class BusinessStore : MonoBehaviour
    {
        public GameObject slotUITemplate;

        /// <summary>
        /// Assigned in Awake; the last store to wake is the one exposed.
        /// </summary>
        public static BusinessStore Instance;
        
        private BuildManager _buildManager;

        private List<UISlot> _slotsList;

        public UIQuestJournalWindow journalWindow;
        

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            // BuildManager.items must already be loaded, because the slots are created from it
            // here.
            _buildManager = MonoSingleton<GameController>.Instance.BuildManager;
            InitSlots();
            UpdateStoreInfo();
        }

        public void InitSlots()
        {
            foreach (BusinessItem it in MonoSingleton<GameController>.Instance.BuildManager.items)
            {
                // Each slot is a clone of the template, placed as the last sibling.
                var newSlot = slotUITemplate.InstantiateClone<UISlot>(slotUITemplate.GetComponent<UISlot>(), Sibling.SetAsLastSibling);

                //Init Slot ui
                newSlot.price.text = it.price.ToString();
                // Texts come from the Business language table under the keys name.Title and
                // name.Description.
                newSlot.title.text = Language.Get(string.Format("{0}.Title", it.name), "Business");
                newSlot.description.text = Language.Get(string.Format("{0}.Description", it.name), "Business");

                //Get from asset bundle business icon by business name
                var mainSprite = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>(
                    "commonresources", "Business", it.name, "png");
                //Get from asset bundle business type icon by business type name
                var typeSprite = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>(
                    "commonresources", "Business", it.type.ToString(), "png");
            
                // A missing icon is logged in debug mode and replaced by the ImageNotFound sprite;
                // the type icon below falls back the same way.
                if (mainSprite == null)
                {
                    if(ResourceManager.GetGeneralSettings().DebugMode)
                        Debug.LogError("Asset Bundle Business Icon with name " + it.name + " not found!");
                    newSlot.icon.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>(
                        "commonresources", "Business", "ImageNotFound", "png");
                }
                else
                {
                    newSlot.icon.sprite = mainSprite;
                }
            
                if (typeSprite == null)
                {
                    if(ResourceManager.GetGeneralSettings().DebugMode)
                        Debug.LogError("Asset Bundle Business Type Icon with name " + it.type.ToString() + " not found!");
                    newSlot.typeIcon.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>(
                        "commonresources", "Business", "ImageNotFound", "png");
                }
                else
                {
                    newSlot.typeIcon.sprite = typeSprite;
                }

                //Set listeners
                var itCopy = it;
                // The handlers read newSlot.item when clicked, not when added, so they use the
                // item that UpdateStoreInfo assigns later.
                newSlot.buyBtn.onClick.AddListener(() => newSlot.Buy(newSlot.item));
                newSlot.moveBtn.onClick.AddListener(() => newSlot.Move(newSlot.item));
                newSlot.incomeBtn.onClick.AddListener(() => newSlot.MakeAction(newSlot.item));
                newSlot.reBuildBtn.onClick.AddListener(() => newSlot.ReBuild(newSlot.item));

                newSlot.item = it;
                if (_slotsList == null)
                {
                    _slotsList = new List<UISlot>();
                }

                _slotsList.Add(newSlot);
            }

            // The template is hidden only after every clone is made, so the clones start active.
            slotUITemplate.SetActive(false);
        }

        private void OnEnable()
        {
            // On the first enable this runs before Start, while _slotsList is still null, so the
            // refresh does nothing then.
            UpdateStoreInfo();
        }

        public void OpenStore()
        {
            journalWindow.OpenWindow();
        }

        public void CloseStore()
        {
            journalWindow.CloseWindow();
        }

        public void Buy(BusinessItem item)
        {
            // Only checks that the player can afford the item; BusinessItem.Build takes the charge
            // on confirm. With too little currency nothing happens.
            if (MonoSingleton<GameController>.Instance.GetCurrency(item.currencyType) < item.price)
            {
				return;
            }

            CloseStore();
            _buildManager.StartBuild(item);
        }

        /// <summary>
        /// No currency check here, since Build does not charge an item that is already bought.
        /// </summary>
        public void ReBuild(BusinessItem item)
        {
            CloseStore();
            _buildManager.StartBuild(item);
        }

        public void MakeAction(BusinessItem item)
        {
            item.Action();
        }

        public void Move(BusinessItem item)
        {
            CloseStore();
            _buildManager.StartMove(item);
        }

        public void UpdateStoreInfo()
        {
            if (_slotsList == null)
            {
                return;
            }

            foreach (var slot in _slotsList)
            {
                // BuildManager.Init (after a match-3 trip) makes new items: the slot follows its business there.
                slot.item = MonoSingleton<GameController>.Instance.BuildManager.GetItemWithName(slot.item.name);
                slot.UpdateSlotInfo();
            }
        }
    }
}
