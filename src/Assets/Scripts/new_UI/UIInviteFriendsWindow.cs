/*
 * Window whose invite button opens the Facebook friend invite and then closes.
 */
using UnityEngine;

public class UIInviteFriendsWindow : UIBaseWindow
{

    public void InviteFriendsButtonAction()
    {
        FacebookActions.TryOpenInviteFriends();
        CloseWindow();
    }

    public void ButtonCloseAction()
    {
        CloseWindow();
    }
}
