/*
 * A shorter animal-area FUE: a single journal click opens the journal on the chosen area and sets
 * lastStage. After that, Update closes the FUE window and disables this component.
 */
using UnityEngine;
using UnityEngine.Events;

public class UIFUEObjectAnimalAreasMatch3 : UIFUEObject {

	public string area;
	UIQuestJournalWindow _journalWindow;
    
    bool lastStage;

	public void OnJournalButtonClick()
	{
        SwitchStage(1);
        _journalWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").OpenJournal();
        _journalWindow.OpenAnimalAreaTab(true);
        _journalWindow.animalAreaContainer.OnChoiseArea(area);
        lastStage = true;
    }    

    void Update()
    {
        if (lastStage)
        {
            // Because && binds tighter than ||, this closes on a mouse press over UI, or whenever
            // the journal or its quest journal is no longer active.
            if (Input.GetMouseButtonDown(0) 
                && UIMainController.Instance.CheckUIRaycast((Vector2) Input.mousePosition) 
                || !(_journalWindow.isActiveAndEnabled && _journalWindow.questJournal.isActiveAndEnabled))
            {
                enabled = false;
                _fueWindow.CloseWindow();
            }            
        }
    }

    public void CloseFue()
    {
        enabled = false;
        _fueWindow.CloseWindow();
    }
}
