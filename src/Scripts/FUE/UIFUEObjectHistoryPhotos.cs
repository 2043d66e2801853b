/*
 * Opens the journal with escape blocked as soon as this FUE opens, then guides a click to the
 * history-photos tab. The close button restores escape and ends the FUE.
 */
using UnityEngine;

public class UIFUEObjectHistoryPhotos : UIFUEObject {

	UIQuestJournalWindow _journalWindow;


    public override void OnOpen( UIGameFUEWindow fueWindow)
    {
        base.OnOpen( fueWindow );
        _journalWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
        _journalWindow.PreventWindowEscape(true);
        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").OpenJournal();
    }

	public void OnHistoryPhotosTabClick()
	{
        SwitchStage(1);
        _journalWindow.OpenHistoryPhotosTab(true);
    }
        
    public void OnCloseButtonClick()
    {   
        _journalWindow.PreventWindowEscape(false);
        _fueWindow.CloseWindow();        
    }

}
