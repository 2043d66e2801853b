/*
 * Popup holding a products container. Opening defers to the base window, and closing passes
 * default callback parameters.
 */
using UnityEngine;

public class UIAdvertisementPopup : UIPopupWindow
{
    public UIProductsContainer container;
    public UIAdvertisementPopup()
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
