/*
 * Lets the player ask friends for lives. Opening the window subscribes to the Facebook friends
 * event and requests the list, which fills FriendsContainer when it arrives. AskLives sends a
 * request to every selected friend and closes once at least one was selected. If the friend list
 * comes back null, Close opens the invite popup when the server is online, or the no-connection
 * popup otherwise.
 */
using Assets.Scripts.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIAskLivesPopup : UIPopupWindow
{
    public UIFriendsContainer FriendsContainer;
    public GameObject SelectAllFlag;
    public Button ButtonObject;

    /// <summary>
    /// Tracks whether FacebookFriendsReady is attached, so that CloseWindow and OnDestroy detach it
    /// only once.
    /// </summary>
    private bool _isSubscridedForFb;
    private bool _useAskLives;

    private bool AllSelected = true;

    protected override void CreateWindow()
    {
        base.CreateWindow();
        FriendsContainer.Init();
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        _useAskLives = false;
        FacebookActions.OnFacebookFriendsReady += FacebookFriendsReady;
        _isSubscridedForFb = true;
        FacebookActions.FacebookGetFriendsList();

    }

    public void Close()
    {
        CloseWindow();
        if (GameServer.Instance.IsOnline())
            UIMainController.Instance.GetWindow<UIInvitePopup>("InvitePopup").OpenPopup(x =>
            {
            });
        else
            UIMainController.Instance.GetWindow<UINeedInternetConnectionPopup>("NeedInternetConnection").OpenPopupCheckConnection(x =>
           {
           });
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        if ((FacebookActions.OnFacebookFriendsReady != null) && _isSubscridedForFb)
        {
            _isSubscridedForFb = false;
            FacebookActions.OnFacebookFriendsReady -= FacebookFriendsReady;
        }
    }

    private void OnDestroy()
    {
       
        if ((FacebookActions.OnFacebookFriendsReady != null) && _isSubscridedForFb)
        {
            _isSubscridedForFb = false;
            FacebookActions.OnFacebookFriendsReady -= FacebookFriendsReady;
        }
    }

    public void FacebookFriendsReady(List<FacebookActions.FriendInfo> list)
    {
        // A null list is handled as a failed fetch and leaves the popup.
        if (list == null)
        {
            Close();
            return;
        }
        FriendsContainer.UpdateContainer(list);
    }

    public void AskLives()
    {
        var lst = new List<string>();
        // Collects the user ids of friends whose items are marked active.
        FriendsContainer.Foreach(x =>
        {
            if (x.Active)
                lst.Add(x.Origin.UserInfo.Id);
        });
        if (lst.Count > 0)
            SimpleMonoSingleton<MessagesManager>
              .Instance.AskLives(lst);
        var count = FriendsContainer.GetAllItems().Count(x => x.Value.Active);
        // If nobody was selected, the popup stays open.
        if (count > 0)
        {
            CloseWindow();
        }

    }

    public void OnClickButtonAskAll()
    {
        AskLives();
    }

    public void Update()
    {
        bool allSelected = true;
        bool someSelected = false;
        foreach(var p in FriendsContainer.GetAllItems())
        {
            if (p.Value.Active)
            {
                someSelected = true;
                break;
            }
            
        }
    }
}
