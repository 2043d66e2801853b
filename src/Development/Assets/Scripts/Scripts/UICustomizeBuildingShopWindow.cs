/*
 * A two-choice popup that reports Accepted or Denied to the stored callback and to the OnChoise
 * event, then closes itself.
 */
using System;

public class UICustomizeBuildingShopWindow : UIBaseWindow
{
    /// <summary>
    /// Replaced on each OpenBuildingShopWindow call; that method only stores it.
    /// </summary>
    private Action<PopupCallbackType> m_Callback;

    public void OpenBuildingShopWindow(Action<PopupCallbackType> callback)
    {
        m_Callback = callback;
    }

    #region Actions

    public void OnAcceptButtonClick()
    {
        m_Callback.SafeCall(PopupCallbackType.Accepted);
        OnChoise.SafeCall(PopupCallbackType.Accepted);
        CloseWindow();
    }

    public void OnDeclineButtonClick()
    {
        m_Callback.SafeCall(PopupCallbackType.Denied);
        OnChoise.SafeCall(PopupCallbackType.Denied);
        CloseWindow();
    }

    #endregion

    public event Action<PopupCallbackType> OnChoise;
}
