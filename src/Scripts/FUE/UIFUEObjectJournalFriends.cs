/*
 * Force-opens the journal with escape blocked when this FUE opens. Its single click handler closes
 * the FUE, restores escape and opens the friends tab.
 */
using UnityEngine;

public class UIFUEObjectJournalFriends : UIFUEObject {

	UIQuestJournalWindow _journalWindow;


    public override void OnOpen( UIGameFUEWindow fueWindow)
    {
        base.OnOpen( fueWindow );                     
        _journalWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
        _journalWindow.PreventWindowEscape(true);
        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").ForceOpenJournal();
    }

	public void OnHistoryPhotosTabClick()
	{
        _fueWindow.CloseWindow();
        _journalWindow.PreventWindowEscape(false);
        _journalWindow.OpenJournalFriendsTab(true);
    }
}
