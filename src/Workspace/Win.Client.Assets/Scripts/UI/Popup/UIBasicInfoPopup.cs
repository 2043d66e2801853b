/*
 * Info popup that shows a text and, when OK is pressed, reports Accepted to the caller's callback
 * before it closes.
 */
using System;
using TMPro;
using UnityEngine;

public class UIBasicInfoPopup : UIPopupWindow 
{
	[SerializeField]
	private TMP_Text _text;

	public void OpenPopup(Action<PopupCallbackParameters> callback, string info)
    {
		_text.text = info;
		OpenPopup(callback);
    }

	public void OnOkButtonClick()
    {
		_callback?.Invoke(new PopupCallbackParameters { CallbackType = PopupCallbackType.Accepted });

		CloseWindow();
    }
}
