/*
 * The continue button switches to the "TasksForLevel" window, and the close button tells the
 * "GameUI" window to show its default panel.
 */
using TMPro;

public class UINotEnoughKeysWindow : UIBaseWindow
{
    public void SetData(int levelNum)
    {
    }

    public void ButtonContinueAction()
    {
        SwitchWindow("TasksForLevel");
    }

    public void ButtonCloseAction()
    {
        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").ShowDefaultPanel();
    }
}
