/*
 * Guides the player through picking Chicko as a pet and then buying and giving its first feed,
 * across six stages driven by click handlers. OnOpen makes Chicko feed available in the shop, and
 * OnClickJournalAction caches the journal for the later steps. This class's own SwitchStage locks
 * UI input during each transition.
 */
using UnityEngine;

public class UIFUEObjectOpenFeedChicko : UIFUEObject {

	private UIQuestJournalWindow _journalWindow;

    public override void OnOpen(UIGameFUEWindow fueWindow)
    {
        base.OnOpen(fueWindow);
                
        Shop.ShopController.Instance.isAvailableChickoFeed = true;        
    }

	public void OnClickJournalAction()
	{
        _journalWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
        _journalWindow.PreventWindowEscape(true);
        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").ForceOpenJournal();
        SwitchStage(1);
    }
	public void OnPetsAction()
	{
        SwitchStage(2);
        _journalWindow.OpenShopPetsTab(true);
        OnSwitchPetAction();
    }

    void OnSwitchPetAction()
    {
        // If the pet item's petShop object is already active, the tour jumps straight to stage 3.
        if (_journalWindow._chickoItem.GetComponent<UIPetsItem>().petShop.gameObject.activeSelf == true)
        {
            SwitchStage(3);
        }
    }


    public void OnSwitchСhicko()
    {       
        SwitchStage(3);
        _journalWindow._chickoItem.GetComponent<UIPetsItem>().OnApplyButtonClick();
    }


    public void OnPetsGiftAction()
	{
        SwitchStage(4);
    }

	public void OnSwitchTabAction()
	{
        SwitchStage(5);
        _journalWindow.OpenChickoFoodTab(true);
    }

	public void OnBuyFoodAction()
	{
        SwitchStage(6);
        // Picks the first item of the ChikoFeeds pack as the feed.
        Shop.ShopItem item = Shop.ShopController.Instance.shopPacksStorage.GetShopPack("ChikoFeeds").shopItems[0];
        (item as Shop.CharacterFeedingShopItem).SelectFeed();
    }
        
    public void OnFeedAction()
    {
        FeedingController.Instance.FeedCharacter("Chicko");
        _fueWindow.HideWindowImmediately();
    }

    public void SwitchStage(int stageIndex)
    {
        UIMainController.Instance.GraphicRaycasterEnabled = false;

        // Only the stage before the new index is hidden, so SwitchStage(3) hides stages[2] and
        // shows stages[3], and stage 0 is only shown.
        if (stageIndex > 0)
            stages[stageIndex - 1].Hide();

        stages[stageIndex].Show(this);
        // Turns the raycaster back on 0.5 s of scaled time later, which blocks clicks during the
        // transition.
        InvokeHelper.Invoke(UnlockInput, 0.5f);
    }

    void UnlockInput()
    {
        UIMainController.Instance.GraphicRaycasterEnabled = true;
    }

}
