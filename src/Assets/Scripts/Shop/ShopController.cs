using System.Collections.Generic;
using Shop;
using UnityEngine;

namespace Shop
{
/// <summary>
/// Holds every shop item from the shop settings and groups the items by pack key. Each item's
/// status comes from the save when the save has it.
/// </summary>
public class ShopController : MonoSingleton<ShopController>
{
	// The other game version's name for the status of an item the player may get but does not own.
	public static class CategoryStatus
	{
		public const Status NotOwned = Status.unlocked;
	}

	public List<ShopItem> shopItems = new List<ShopItem>();
	/// <summary>
	/// Each list holds the same item objects as shopItems, so a status change made through either
	/// collection shows in both.
	/// </summary>
	public Dictionary<string, List<ShopItem>> shopItemsDictionary = new Dictionary<string, List<ShopItem>>();
	private Dictionary<string, ShopItem> _allShopItems = new Dictionary<string, ShopItem>();
	public ShopPacksStorage shopPacksStorage;
	public bool isAvailableChickoTab;
	public bool isAvailableHorseTab;
	public bool isAvailableWardobeTab;
	public bool isAvailableDecorTab;
	public bool isAvailableChickoFeed;
	public bool isAvailableHorseFeed;
	public bool isOn;
	public bool isAvailableJournalFUE;
	/// <summary>
	/// InitStorage must run first, because InitShopItems reads shopPacksStorage.
	/// </summary>
	protected override void Init()
	{
		base.Init();
		InitStorage();
		InitShopItems();
	}

	public List<ShopItem> GetShopItems(string key)
	{
		// An unknown pack key gives null, not an empty list.
		if (shopItemsDictionary.ContainsKey(key))
			return shopItemsDictionary[key];

		return null;
	}
	
	public List<ShopItem> GetAndCheckShopItems(string key)
	{
		// Locked items whose conditions now hold are unlocked before the list is returned.
		CheckShopItemsConditions();
		if (shopItemsDictionary.ContainsKey(key))
			return shopItemsDictionary[key];

		return null;
	}

	private void InitStorage()
	{
		this.shopPacksStorage = MonoSingleton<AssetBundlesLoader>.Instance.GetShopSettings(null,"ShopSettings");
		isOn = shopPacksStorage.isOn;
		// The shop's switch in its settings is what opens its journal tabs: the pets, the decor, the wardrobe and the horse's.
		isAvailableChickoTab = isAvailableDecorTab = isAvailableWardobeTab = isAvailableHorseTab = isOn;
		// A pet's food tab, opened by its tutorial step, stays open once the pet has been given a feed (the saved feedings).
		var feedings = MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.SavesData.characterData.feedings;
		// A quit loses the steps that q2's cutscenes show (the saves hold no cutscene): with q2 saved open, GameController.Start
		// shows the journal's step again; with q2 saved done, its cutscene has shown Chicko's step, which opens the tab.
		var q2 = MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.SavesData.questData.quests.Find(x => x.Name == "q2");
		isAvailableJournalFUE = q2.State == Assets.Scripts.Quests.Quest.State.Available;
		isAvailableChickoFeed = q2.State == Assets.Scripts.Quests.Quest.State.Complete || feedings.Exists(x => x.PetKey == "Chicko" && !string.IsNullOrEmpty(x.CurFeed));
		isAvailableHorseFeed = feedings.Exists(x => x.PetKey == "Horse" && !string.IsNullOrEmpty(x.CurFeed));
	}

	private void InitShopItems()
	{
		var shopPacks = shopPacksStorage.GetAllShopPacks();
		for (int i = 0; i < shopPacks.Count; i++)
		{
			ShopPack pack = shopPacks[i];
			List<ShopItem> packItems = new List<ShopItem>(pack.shopItems);
			for (int j = 0; j < packItems.Count; j++)
			{
				var item = packItems[j];
				var itemData = MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.SavesData.shopData.shopItems.Find(x => x.key == item.key);
				// An item missing from the save starts from its serialized status; otherwise the
				// saved status wins.
				if (itemData == null)
					item.status = item.serializedStatus;
				else
					item.status = itemData.status;
			}
			this.shopItems.AddRange(packItems);
			// Dictionary.Add throws on a repeated key, so pack keys and item keys must each be
			// unique across all packs.
			this.shopItemsDictionary.Add(pack.key, packItems);
			foreach (var packItem in packItems)
				_allShopItems.Add(packItem.key, packItem);
		}
	}

	public ShopItem GetShopItemByKey(string key)
	{
		return _allShopItems.ContainsKey(key) ? _allShopItems[key] : null;
	}

	public void BuyShopItem(string key)
	{
		var item = this.shopItems.Find(x => x.key == key);
		if (item != null)
		{
			item.status = Status.bought;
			
			if (Achievements.Instance != null)
			{
				Achievements.Instance.TrackBuyNewCloth(key);
			} 
		}
		// This runs even when no item matches the key.
		MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.SavesData.characterData.Update();
	}

	public void UnlockShopItem(string key)
	{
		var item = this.shopItems.Find(x => x.key == key);
		if (item != null)
			item.status = Status.unlocked;
	}

	public void SetShopItemStatus(string key, Status status)
	{
		var item = this.shopItems.Find(x => x.key == key);
		if (item != null)
			item.status = status;
	}

	public void CheckShopItemsConditions() {
		for(int i = 0; i < shopItems.Count; i++){
			ShopItem shopItem = shopItems [i];
			bool check = true;
			// Only locked items are checked. An item with no conditions is never unlocked here,
			// because the count test below needs at least one condition.
			if (shopItem.status == Status.locked) {
				for(int j = 0; j < shopItem.conditions.Count; j++){
					var condition = shopItem.conditions[j].GetCondition();
					condition.Update();
					// Update runs for every condition, but once one fails the && skips GetState
					// for the rest.
					check = check && condition.GetState();
				}
				if (check && shopItem.conditions.Count > 0)
					shopItem.status = Status.unlocked;
			}
		}
	}

	public void TryShowJournalFue()
	{
		if (isAvailableJournalFUE)
		{
			var windowFUE = UIMainController.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
			windowFUE.OpenWindow();
			windowFUE.LoadFUE("open_journal");
		}
	}

	public void RepairItems()
	{
		// Only bought building skins change; each one marks its skin option on the building as
		// unlocked and purchased.
		var skinsWithoutOptions = this.shopItems.FindAll(x => x is BuildingShopItem);
		foreach (var shopItem in skinsWithoutOptions)
		{
			var buildingItem = shopItem as BuildingShopItem;
			Building building = MonoSingleton<GameController>.Instance.Locations.GetBuildingByName(buildingItem.buildingName);
			if (shopItem.status == Status.bought)
			{
				var skinOption = building.SkinOptions[buildingItem.skinName];
				skinOption.status = Status.unlocked;
				skinOption.Purchased = true;
			}
		}
	}   
}
}
