/// <summary>
/// Popup window with no behaviour beyond its base, opened for locked elements.
/// </summary>
public class UILockedElementPopup : UIPopupWindow
{

}
