/*
 * Lets the player choose Facebook friends to invite. Opening subscribes to the invitable-friends
 * event and requests the list. The reply either fills FriendsContainer or, when the list is null
 * or empty, checks permissions and then either re-subscribes once to wait for another reply or
 * shows the no-friends state. Closing or destroying removes the subscription. Update keeps the
 * invite button enabled only while some friend is selected.
 */
using Assets.Scripts.Utilities;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIInviteFriendsPopUp : UIPopupWindow
{
    public UIFriendsContainer FriendsContainer;

    public GameObject SelectAllFlag;

    public Button ButtonObject;

    public GameObject NoFriendsLabel;

    protected override void CreateWindow()
    {
        base.CreateWindow();
        FriendsContainer.Init();
    }

    /// <summary>
    /// Tracks whether FacebookFriendsReady is subscribed, so close and destroy only unsubscribe
    /// when this popup subscribed.
    /// </summary>
    private bool _isSubscridedForFb;

    /// <summary>
    /// Reset on each open. It limits re-subscribing after a missing permission to once per opening.
    /// </summary>
    private int _permissionRequestsCounter;

    public override void OpenWindow()
    {
        base.OpenWindow();

        _permissionRequestsCounter = 0;

        NoFriendsLabel.SetActive(false);
        FacebookActions.OnFacebookInvitableFriendsReady += FacebookFriendsReady;
        _isSubscridedForFb = true;
        FacebookActions.FacebookGetInvitableFriends();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();

        if (FacebookActions.OnFacebookInvitableFriendsReady != null && _isSubscridedForFb)
        {
            _isSubscridedForFb = false;
            FacebookActions.OnFacebookInvitableFriendsReady -= FacebookFriendsReady;
        }
    }

    public void Close()
    {
        CloseWindow();
    }

    private void OnDestroy()
    {
        if (FacebookActions.OnFacebookInvitableFriendsReady != null && _isSubscridedForFb)
        {
            _isSubscridedForFb = false;
            FacebookActions.OnFacebookInvitableFriendsReady -= FacebookFriendsReady;
        }
    }

    public void FacebookFriendsReady(List<FacebookActions.FriendInfo> list)
    {
        ButtonObject.interactable = true;
        if(list == null)
        {
            // A null list is handled the same way as an empty one. Without friends permission, the
            // popup re-subscribes once (counter 0 → 1) and ignores a second miss. With permission,
            // the no-friends state is shown.
            FacebookActions.CheckPermissions(delegate (bool canUseFriends) {
                if (!canUseFriends) {
                    if (_permissionRequestsCounter > 0) return;
                    _permissionRequestsCounter++;
                    FacebookActions.OnFacebookInvitableFriendsReady += FacebookFriendsReady;
                    _isSubscridedForFb = true;
                } else { 
                    NoFriendsAction();
                }
            });
            return;
        }
        
        if(list.Count == 0)
        {
            FacebookActions.CheckPermissions(delegate (bool canUseFriends) {
                if (!canUseFriends) {
                    if (_permissionRequestsCounter > 0) return;
                    _permissionRequestsCounter++;
                    FacebookActions.OnFacebookInvitableFriendsReady += FacebookFriendsReady;
                    _isSubscridedForFb = true; 
                } else { 
                    NoFriendsAction();
                }
            });
            return;
        }
        FriendsContainer.UpdateContainer(list);
    }

    public void InviteFriends()
    {
        List<string> lst = new List<string>();
        // Collects the ids of selected friends. Nothing is sent when none are selected.
        FriendsContainer.Foreach(delegate (UIFriend x)
        {
            if (x.Active)
                lst.Add(x.Origin.UserInfo.Id);
        });
        if(lst.Count > 0)
            FacebookActions.InviteFriends(lst);
    }

    /// <summary>
    /// This disables the button, but Update recomputes interactable every frame from the selection.
    /// The disabled state therefore holds only while nothing is selected.
    /// </summary>
    private void NoFriendsAction()
    {
        NoFriendsLabel.SetActive(true);
        ButtonObject.interactable = false;
        SelectAllFlag.SetActive(false);
    }

    private bool AllSelected = true;

    /// <summary>
    /// Runs every frame while the popup is active. It overrides any interactable value set
    /// elsewhere, including in FacebookFriendsReady and NoFriendsAction.
    /// </summary>
    public void Update()
    {
        bool any = false;
        foreach (KeyValuePair<string, UIFriend> keyValuePair in FriendsContainer.GetAllItems())
        {
            if (keyValuePair.Value.Active)
            {
                any = true;
                break;
            }
        }
        ButtonObject.interactable = any;
    }
}
