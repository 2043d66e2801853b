/*
 * Popup window whose open and close simply defer to the base popup, closing with default callback
 * parameters.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIAchievementPopup : UIPopupWindow
{
    public void SetData(Achievements.Achievement achv)
    {
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
    }
    public void CloseWindowAction()
    {
        CloseWindow(new PopupCallbackParameters());
    }

}
