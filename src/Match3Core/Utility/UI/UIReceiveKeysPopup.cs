/*
 * Popup whose continue button closes it and starts match-3 through the "GameUI" window, which it
 * looks up on each click.
 */
using DG.Tweening;
using UnityEngine;

public class UIReceiveKeysPopup : UIBaseWindow
{
    public void OnContinueButtonClick()
    {
        CloseWindow();
        UIGameWindow gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        gameUI.OnStartMatch3ButtonClick();
    }
}
