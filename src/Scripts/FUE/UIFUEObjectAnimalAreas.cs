/*
 * Drives a four-step tour through the journal's animal-area tab, with each click handler moving to
 * the next stage. _journalWindow is cached only in OnJournalButtonClick, so that handler must run
 * first. Escape from the journal stays blocked until the start-quest step.
 */
using UnityEngine;

public class UIFUEObjectAnimalAreas : UIFUEObject {

	public string area;
	UIQuestJournalWindow _journalWindow;

	public void OnJournalButtonClick()
	{
        SwitchStage(1);
        _journalWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
        _journalWindow.PreventWindowEscape(true);
        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").OpenJournal();
    }

	public void OnAnimalAreaTabClick()
	{
        SwitchStage(2);
        _journalWindow.PreventWindowEscape(true);
        _journalWindow.OpenAnimalAreaTab(true);
    }

	public void OnChoiseAreaClick()
	{
        SwitchStage(3);
        _journalWindow.PreventWindowEscape(true);
        _journalWindow.animalAreaContainer.OnChoiseArea(area);
    }
        
    public void OnStartQuestButtonClick()
    {
        // Ignores clicks while the FUE window is hidden.
        if (!_fueWindow.IsWindowVisible())
        {
            return;
        }
        
		_fueWindow.CloseWindow();
        _journalWindow.PreventWindowEscape(false);

        UIQuestElement element = _journalWindow.animalAreaContainer.animalJournal.questsContainer.GetFirstQuestElement();
        element.OnButtonCompleteClick();
    }

}
