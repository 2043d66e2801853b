/*
 * Popup with a title and a single button whose texts are set on each call; the accept button
 * closes it and reports Accepted.
 */
using System;
using TMPro;

public class UISimplePopupWindow : UIPopupWindow {
    public TMP_Text titleTextElement;
    public TMP_Text buttonTextElement;

    /// <summary>
    /// The texts are assigned after the window opens, overwriting any left from a previous use.
    /// </summary>
    public void OpenPopup(Action<PopupCallbackParameters> callback, string titleText, string buttonText) {
        this.OpenPopup(callback);

        this.titleTextElement.text = titleText;
        this.buttonTextElement.text = buttonText;
    }

    public void OnAcceptButtonClick() {
        this.CloseWindow(new PopupCallbackParameters() { 
            CallbackType = PopupCallbackType.Accepted
        });
    }
}
