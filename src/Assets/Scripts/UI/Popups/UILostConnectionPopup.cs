/*
 * Each method opens the inherited simple popup with a localized message from the Common section,
 * and every case uses the same OK button label. The callback receives the result when the window
 * closes.
 */
using System;

public class UILostConnectionPopup : UISimplePopupWindow {
    public void OpenPopupCheckConnectionFB(Action<PopupCallbackParameters> callback) {
        this.OpenPopup(callback, Language.Get("LostConnectionPopup.CheckConnectionFB", "Common"), Language.Get("LostConnectionPopup.Ok", "Common"));
    }

    /// <summary>
    /// This passes an empty lambda so callers that need no result still hand the popup a non-null
    /// callback.
    /// </summary>
    public void OpenPopupCheckConnectionFB() {
        OpenPopupCheckConnectionFB(x => { });
    }

    public void OpenPopupWaitForIAPInitialized() {
        OpenPopupWaitForIAPInitialized(x => { });
    }

    public void OpenPopupWaitForIAPInitialized(Action<PopupCallbackParameters> callback) {
        this.OpenPopup(callback, Language.Get("LostConnectionPopup.IAPInitFailed", "Common"), Language.Get("LostConnectionPopup.Ok", "Common"));
    }

    public void OpenPopupIAPValidationError(Action<PopupCallbackParameters> callback) {
        this.OpenPopup(callback, Language.Get("LostConnectionPopup.IAPValidation", "Common"), Language.Get("LostConnectionPopup.Ok", "Common"));
    }

    public void OpenPopupIAPSuccessful(Action<PopupCallbackParameters> callback) {
        // The message key comes from the CommonPopup group rather than LostConnectionPopup, while
        // the button keeps the shared OK label.
        this.OpenPopup(callback, Language.Get("CommonPopup.IAPSuccessful", "Common"), Language.Get("LostConnectionPopup.Ok", "Common"));
    }

    public void OpenPopupInsufficientMemory(Action<PopupCallbackParameters> callback) {
        this.OpenPopup(callback, Language.Get("InsufficientMemory.Text", "Common"), Language.Get("LostConnectionPopup.Ok", "Common"));
    }
}
