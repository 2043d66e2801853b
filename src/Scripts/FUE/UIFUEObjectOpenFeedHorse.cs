/*
 * The horse version of the Chicko feeding tour. OnOpen enables horse feed in the shop, and the
 * journal click also buys and unlocks shop items before it opens the journal. It uses the
 * inherited SwitchStage and has no shortcut past stage 2.
 */
using UnityEngine;

public class UIFUEObjectOpenFeedHorse : UIFUEObject {

	private UIQuestJournalWindow _journalWindow;

    public override void OnOpen(UIGameFUEWindow fueWindow)
    {
        base.OnOpen(fueWindow);

        Shop.ShopController.Instance.isAvailableHorseFeed = true;
    }

	public void OnClickJournalAction()
	{
        // Buys the item at index 78 by its key; the loop then unlocks indices 79 to 83 inclusive,
        // five items in all.
        Shop.ShopItem item = Shop.ShopController.Instance.shopItems[78];
        Shop.ShopController.Instance.BuyShopItem(item.key);

        for (int i = 78 + 1; i <= 82 + 1; i++)
        {
            Shop.ShopItem shopItem = Shop.ShopController.Instance.shopItems[i];
            Shop.ShopController.Instance.UnlockShopItem(shopItem.key);
        }

        _journalWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
        _journalWindow.PreventWindowEscape(true);
        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").ForceOpenJournal();
        SwitchStage(1);

    }
	public void OnPetsAction()
	{
        SwitchStage(2);
        _journalWindow.OpenShopPetsTab(true);
    }
    
    public void OnSwitchHorse()
    {
        SwitchStage(3);
        _journalWindow._horseItem.GetComponent<UIPetsItem>().OnApplyButtonClick();
    }
    

    public void OnPetsGiftAction()
	{
        SwitchStage(4);
    }

	public void OnSwitchTabAction()
	{
        SwitchStage(5);
        _journalWindow.OpenHorseFoodTab(true);
    }

	public void OnBuyFoodAction()
	{
        SwitchStage(6);
        // Picks the first item of the HorseFeeds pack as the feed.
        Shop.ShopItem item = Shop.ShopController.Instance.shopPacksStorage.GetShopPack("HorseFeeds").shopItems[0];
        (item as Shop.CharacterFeedingShopItem).SelectFeed();
    }

    public void OnFeedAction()
    {
        FeedingController.Instance.FeedCharacter("Horse");
        _fueWindow.HideWindowImmediately();
    }
}
