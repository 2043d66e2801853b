/*
 * Closes this FUE and schedules one named after this prefab, without "(Clone)".
 */
using System;
using UnityEngine;

public class UIFUEObjectOpenFeedHorseFinish : UIFUEObject {

	public void OnFinishAction()
	{
        _fueWindow.CloseWindow();

        GameController.Instance.FUE.ScheduleFUE(gameObject.name.Replace("(Clone)", string.Empty));
    }
}
