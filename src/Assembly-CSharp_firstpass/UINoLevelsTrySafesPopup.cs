using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handle no levels popup.
/// </summary>
public class UINoLevelsTrySafesPopup : UIPopupWindow {

	public Button ButtonPlay;

	/// <summary>
	/// Handle window creation.
	/// </summary>
	protected override void CreateWindow()
	{
		base.CreateWindow();
		ButtonPlay.onClick.AddListener(OnButtonPlayClick);
	}

	/// <summary>
	/// Open the popup.
	/// </summary>
	public override void OpenWindow()
	{
		base.OpenWindow();
	}

	/// <summary>
	/// Handle click on play button.
	/// </summary>
	public void OnButtonPlayClick()
	{
		// UIGameWindow opens the safes window only when this popup closes with Accepted. Any other
		// close skips it.
		CloseWindow(new PopupCallbackParameters { CallbackType = PopupCallbackType.Accepted });
	}
}
