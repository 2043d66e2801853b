/*
 * Shows a sale notification for one special offer at a time. Showing an offer that is not already
 * held clears every held element first, so at most one notification exists. Elements are keyed by
 * offer Id, and each is built from the prefab named by that offer's asset.
 */
using UnityEngine;

public class UISaleNotificationContainer : UIContainer<UISaleNotificationElement, SpecialOffer>
{
	public void ShowNotification(SpecialOffer origin)
	{
		if (!Contains(origin))
		{
			Clear();
			Add(origin);
		}
		GetByOrigin(origin).gameObject.SetActive(true);
		base.gameObject.SetActive(true);
	}

	public void HideNotification()
	{
		// Hiding only deactivates the elements; they stay in the container, so showing the same
		// offer again reuses its element.
		Foreach(delegate(UISaleNotificationElement x)
		{
			x.gameObject.SetActive(false);
		});
		base.gameObject.SetActive(false);
	}

	protected override string GetKey(SpecialOffer origin)
	{
		return origin.Id;
	}

	protected override UISaleNotificationElement GetInstance(SpecialOffer origin)
	{
		SpecialOfferSO specialOfferSO = SpecialOffersController.GetSpecialOfferSO(origin);
		UISaleNotificationElement notificationElementPrefab = specialOfferSO.GetNotificationElementPrefab();
		// The prefab is cloned, then its asset references are loaded before the container takes
		// the new element.
		UISaleNotificationElement component = UnityEngine.Object.Instantiate(notificationElementPrefab.gameObject).GetComponent<UISaleNotificationElement>();
		AssetReferenceUtils.LoadAssets(component.gameObject);
		return component;
	}
}
