/*
 * Walks the player through buying and placing a first business in five stages. The journal and tab
 * clicks open the journal, and the business choice buys the first build item, aims the camera and
 * pins buildZoneAttach. Update moves to the placement stage once the build panel's confirm button
 * becomes interactable. OnAgreeButtonClick then confirms the build and turns the camera to the ads
 * spot. After that, any mouse press over UI ends the FUE.
 */
using Assets.Scripts.Core;
using Business;
using DG.Tweening;
using UnityEngine;

public class UIFUEObjectBusiness : UIFUEObject {

	UIQuestJournalWindow _journalWindow;
    UIBuildPanel buildPanel;

    public UIMapAttachedElement buildZoneAttach;
    public Vector3 cameraTarget;
    public Vector3 worldPosition;

    public UIMapAttachedElement adsAttach;
    public Vector3 adsCameraTarget;
    public Vector3 adsWorldPosition;


    /// <summary>
    /// Set only by OnAgreeButtonClick; it lets Update close the FUE on the next press over UI.
    /// </summary>
    bool lastStage;



    public void OnJournalButtonClick()
	{
        SwitchStage(1);
        GameController.Instance.BuildManager.available = true;
        _journalWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
        _journalWindow.PreventWindowEscape(true);
        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").OpenJournal();
    }

	public void OnBusinessTabClick()
	{
        SwitchStage(2);
        _journalWindow.PreventWindowEscape(true);
        _journalWindow.OpenBusinessTab(true);
    }

	public void OnChoiseBusinessClick()
	{
        SwitchStage(3);

        // Always buys the first entry of BuildManager.items.
        BusinessStore.Instance.Buy(GameController.Instance.BuildManager.items[0]);

        CameraController cameraController = CameraController.Instance;
        if(cameraController != null)
        {
            cameraController.ZoomCamera(1.0f);
            cameraController.MoveCameraByTargetPosition(cameraTarget, cameraController.defaultLerpValue);
        }
        else
        {
            Debug.LogError("[UIFUEObjectBusiness.OnChoiseBusinessClick]  CameraController.Instance is null!");
        }
        
        buildZoneAttach.enabled = true;
        buildZoneAttach.SetTarget(null, worldPosition);
        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").HideBottomElements();

        buildPanel = UIMainController.Instance.GetWindow<UIBuildPanel>("BuildWindow");
    }


    void Update()
    {
        // buildPanel stays null until OnChoiseBusinessClick. After that, OnChoisePlaceClick runs
        // on every frame in which the confirm button is interactable.
        if (buildPanel != null)
        {
            if (buildPanel.confirmBtn.interactable)
            {
                OnChoisePlaceClick();
            }
        }

        if (Input.GetMouseButtonDown(0) 
            && UIMainController.Instance.CheckUIRaycast((Vector2) Input.mousePosition) 
            && lastStage)
        {
            // Disabling the component stops Update, so the window is closed only once.
            enabled = false;
            _fueWindow.CloseWindow();
        }
    }

    public void OnChoisePlaceClick()
	{
        SwitchStage(4);
        _journalWindow.PreventWindowEscape(true);
        _journalWindow.HideWindowImmediately();
    }

	public void OnAgreeButtonClick()
	{
        SwitchStage(5);
        _journalWindow.PreventWindowEscape(false);
        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").ShowBottomElements();
        
        adsAttach.enabled = true;
        adsAttach.SetTarget(null, adsWorldPosition);

        CameraController cameraController = CameraController.Instance;
        if (cameraController != null)
        {
            cameraController.MoveCameraByTargetPosition(adsCameraTarget, cameraController.defaultLerpValue);
        }
        else
        {
            Debug.LogError("[UIFUEObjectBusiness.OnAgreeButtonClick]  CameraController.Instance is null!");
        }

        lastStage = true;

        // Needs the buildPanel that OnChoiseBusinessClick cached.
        buildPanel.Confirm();
	}
}
