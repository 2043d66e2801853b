
/// <summary>
/// A lives-full popup with no behaviour beyond the base popup window.
/// </summary>
public class UILivesFullPopup : UIPopupWindow
{

}
