using UnityEngine;

public class UIInvitePopup : UIPopupWindow
{
    public override void OpenWindow()
    {
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
    }

    public void Invite()
    {
        FacebookActions.TryOpenInviteFriends();
        CloseWindow();
    }
}
