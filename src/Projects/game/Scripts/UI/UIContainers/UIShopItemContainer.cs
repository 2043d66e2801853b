/*
 * Lists shop items in pages, keyed by each item's key. Removed elements are deactivated rather
 * than destroyed, so the same objects are reused the next time an item is shown. Each shown
 * element gets this container as its parent and its slot within the page.
 */
using System.Collections.Generic;
using Shop;
using TMPro;
using UnityEngine;

public class UIShopItemContainer : UIContainer<UIShopItem, ShopItem>
{
	public int pageSize;

	public TMP_Text descriptionText;

	public RectTransform rectTransform;

	protected override string GetKey(ShopItem origin)
	{
		return origin.key;
	}

	public void OnChoise(string key, UIShopItem uiShopItemObject)
	{
		descriptionText.text = uiShopItemObject.Origin.LocalizedShopItemDescription;
	}

	public void UpdateContainer()
	{
		// Only deactivates the children of the elements root; no item is removed.
		DestroyAllInstances();
	}

	public void UpdateContainer(ShopPackType packType)
	{
		if (ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.LogWarning("smth went wrong //TODO: use string key?");
		}
		List<ShopItem> items = MonoSingleton<ShopController>.Instance.shopItemsDictionary[packType.ToString()];
		UpdateContainer(items);
	}

	public void UpdateContainer(List<ShopItem> items)
	{
		DestroyAllInstances();
		// The page slot is the item's index modulo pageSize. For example, with pageSize 4 the item
		// at index 5 gets slot 1. A pageSize of 0 makes the modulo throw.
		for (int i = 0; i < items.Count; i++)
		{
			if (!Contains(items[i]))
			{
				Add(items[i]);
			}
			UIShopItem byOrigin = GetByOrigin(items[i]);
			byOrigin.gameObject.SetActive(true);
			byOrigin.parentContainer = this;
			byOrigin.SetBackAndUpdate(i % pageSize);
		}
	}

	protected override void DestroyInstance(UIShopItem uiObject)
	{
		uiObject.gameObject.SetActive(false);
	}

	protected override void DestroyAllInstances()
	{
		foreach (Transform item in base.elementsRoot)
		{
			item.gameObject.SetActive(false);
		}
	}
}
