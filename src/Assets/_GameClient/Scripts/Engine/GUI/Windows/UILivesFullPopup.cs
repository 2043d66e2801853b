using Assets.Scripts.GUI.UI.Basewindow;

public class UILivesFullPopup : UIPopupWindow
{

}
