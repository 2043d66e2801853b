/*
 * Quit-confirmation popup whose end-game action asks Unity to close the application.
 */
using UnityEngine;

public class UIQuitGamePopup : UIPopupWindow {
    public void EndGameAction() {
        Application.Quit();
    }
}
