/*
 * A prompt whose Invite action opens the Facebook invite flow and then closes the popup. Open and
 * close just call the base window.
 */
using UnityEngine;

public class UIInvitePopup : UIPopupWindow
{
    public override void OpenWindow()
    {
        base.OpenWindow();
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
