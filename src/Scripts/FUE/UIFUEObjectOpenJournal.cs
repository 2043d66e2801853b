/*
 * Leads the player to a first quest. OnOpen sets the shop's isAvailableJournalFUE flag, and the
 * journal click force-opens the journal with escape blocked. The start-quest click ends the FUE,
 * completes the first quest element and clears the flag again.
 */
using UnityEngine;

public class UIFUEObjectOpenJournal : UIFUEObject {

	private UIQuestJournalWindow _journalWindow;

    public override void OnOpen(UIGameFUEWindow fueWindow)
    {
        base.OnOpen(fueWindow);
        Shop.ShopController.Instance.isAvailableJournalFUE = true;
    }

	public void OnJournalButtonClick()
	{
        SwitchStage(1);
        _journalWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
        _journalWindow.PreventWindowEscape(true);
        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").ForceOpenJournal();
    }

	public void OnStartQuestButtonClick()
	{
        // Ignores clicks once the FUE window is hidden.
        if (!_fueWindow.IsWindowVisible())
        {
            return;
        }
        
        _fueWindow.CloseWindow();
        _journalWindow.PreventWindowEscape(false);
        UIQuestElement element = _journalWindow.questJournal.questsContainer.GetFirstQuestElement();
        element.OnButtonCompleteClick();

        Shop.ShopController.Instance.isAvailableJournalFUE = false;
    }

}
