/*
 * Base for popups that stores one result callback and holds the match-3 input lock while open.
 * OpenPopup increments the lock and CloseWindow decrements it, so each open needs exactly one
 * close to keep the counter balanced.
 */
using System;

public class UIPopupWindow : UIBaseWindow {
    protected Action<PopupCallbackParameters> _callback;

    public override void CloseWindow() {
        // Cleared first so a later close cannot invoke the previous caller's callback again.
        _callback = null;
        Match3Engine.ControlAssistant.InputTempLock--;
        base.CloseWindow();
    }

    public void OpenPopup(Action<PopupCallbackParameters> callback) {
        _callback = callback;
        Match3Engine.ControlAssistant.InputTempLock++;
        OpenWindow();
    }

    public override void TryCloseWindowByEscapeButton() {
        CloseWindow(new PopupCallbackParameters() { 
            CallbackType = PopupCallbackType.Denied
        });
    }

    /// <summary>
    /// Delivers the result first and then closes, so the callback runs while the window is still
    /// open.
    /// </summary>
    protected void CloseWindow(PopupCallbackParameters popupCallbackParameters) {
        if (_callback != null)
            _callback(popupCallbackParameters);
        CloseWindow();
    }
}
