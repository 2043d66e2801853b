/*
 * Popups that tell the player an internet connection is needed. The variants differ only in
 * message key and share one OK label.
 */
using System;

public class UINeedInternetConnectionPopup : UISimplePopupWindow {
    public void OpenPopupCheckConnection() {
        // A null callback is allowed here, because the base close checks for null before invoking
        // it.
        OpenPopupCheckConnection(null);
    }

    public void OpenPopupCheckConnection(Action<PopupCallbackParameters> callback) {
        this.OpenPopup(callback, Language.Get("NeedInternetConnectionPopup.Description", "Common"), Language.Get("NeedInternetConnectionPopup.OK", "Common"));
    }

    public void OpenPopupFirstLoad(Action<PopupCallbackParameters> callback) {
        this.OpenPopup(callback, Language.Get("NeedInternetConnectionPopup.DescriptionFirstLoad", "Common"), Language.Get("NeedInternetConnectionPopup.OK", "Common"));
    }

    /// <summary>
    /// Shows the same message as the connection-check variant.
    /// </summary>
    public void OpenPopupActionRequireNetwork(Action<PopupCallbackParameters> callback) {
        this.OpenPopup(callback, Language.Get("NeedInternetConnectionPopup.Description", "Common"), Language.Get("NeedInternetConnectionPopup.OK", "Common"));
    }
}
