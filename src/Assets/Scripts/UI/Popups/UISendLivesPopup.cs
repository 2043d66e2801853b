/*
 * Send-lives popup that lists the player's friends from a Facebook friends request, lets the
 * player pick some and sends them lives through the messages manager. It subscribes to the
 * friends-ready event on open and unsubscribes on close or destruction, and a flag makes sure the
 * handler is removed only once. Analytics record how many friends were selected and whether
 * sending was used: closing without sending reports 0, and sending reports 1.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using RanchoBlastAnalytics;

public class UISendLivesPopup : UIPopupWindow
{
    public UIFriendsContainer FriendsContainer;
    public GameObject SelectAllFlag;
    public Button ButtonObject;

    private bool AllSelected = true;
    private bool _isSubscridedForFb = false;

    /// <summary>
    /// Set by SendLives so the close path does not also report the popup as unused.
    /// </summary>
    private bool _useAskLives = false;    //Analytics

    protected override void CreateWindow() {
        base.CreateWindow();
        // The friends container is initialized once when the window is created, not on every open.
        FriendsContainer.Init();
    }

    public override void OpenWindow()
    {
        base.OpenWindow();

        FacebookActions.OnFacebookFriendsReady += FacebookFriendsReady;
        _isSubscridedForFb = true;
        // The friends list arrives later through FacebookFriendsReady.
        FacebookActions.FacebookGetFriendsList();
    }
    /// <summary>
    /// Closes this popup, then opens the invite popup when online or the no-connection popup
    /// otherwise, each with an empty callback.
    /// </summary>
    public void Close()
    {
        CloseWindow();

        if (GameServer.Instance.IsOnline())
        {
            UIMainController.Instance.GetWindow<UIInvitePopup>("InvitePopup").OpenPopup(new Action<PopupCallbackParameters>(delegate (PopupCallbackParameters x) { }));
        }
        else
        {
            UIMainController.Instance.GetWindow<UINeedInternetConnectionPopup>("NeedInternetConnection").OpenPopupCheckConnection(new Action<PopupCallbackParameters>(delegate (PopupCallbackParameters x) { }));
        }
    }
    public override void CloseWindow()
    {
        base.CloseWindow();

        if (!_useAskLives)    //Analytics
        {
            TrackSelectedFriends();
            MonoSingleton<RanchoBlastAnalyticsController>.Instance.SendLivesUsed(0);
        }

        // Unsubscribing only while the flag is set keeps repeated closes from removing the handler
        // more than once.
        if (FacebookActions.OnFacebookFriendsReady != null && _isSubscridedForFb)
        {
            _isSubscridedForFb = false;
            FacebookActions.OnFacebookFriendsReady -= FacebookFriendsReady;
        }

    }

    private void OnDestroy()
    {
        if (FacebookActions.OnFacebookFriendsReady != null && _isSubscridedForFb) {
            _isSubscridedForFb = false;
            FacebookActions.OnFacebookFriendsReady -= FacebookFriendsReady;
        }
    }

    public void FacebookFriendsReady(List<FacebookActions.FriendInfo> list)
    {
        // A null list closes the popup, which then falls through to the invite or no-connection
        // popup.
        if (list == null)
        {
            Close();
            return;
        }

        FriendsContainer.UpdateContainer(list);
    }

    /// <summary>
    /// Collects the ids of active friends and sends lives only if there is at least one. The popup
    /// closes only when something was selected, so with no selection it stays open after reporting.
    /// </summary>
    public void SendLives() {
        var resultList = new List<string>();
        FriendsContainer.Foreach(x => {
            if (x.Active)
                resultList.Add(x.Origin.UserInfo.Id);
        });

        if (resultList.Count > 0) {
            SimpleMonoSingleton<MessagesManager>.Instance.SendLives(resultList, false, null);
        }

        TrackSelectedFriends();     //Analytics
        _useAskLives = true;
        MonoSingleton<RanchoBlastAnalyticsController>.Instance.SendLivesUsed(1);
        
        if (FriendsContainer.GetAllItems().Count((x) => x.Value.Active) > 0)
            CloseWindow();
    }
    
    public void Update() {
        bool newState = true;
        bool newVisible = false;
        foreach (var item in FriendsContainer.GetAllItems()) {
            if (item.Value.Active) {
                newVisible = true;
                break;
            }
        }
    }

    /// <summary>
    /// With 5 friends and 3 selected it reports 3 selected. With all 5 selected it reports the
    /// all-selected event with 5, and with none it reports nothing.
    /// </summary>
    private void TrackSelectedFriends() {
        int total = FriendsContainer.GetAllItems().Count;
        int selected = FriendsContainer.GetAllItems().Count(x => x.Value.Active);
        if (selected == 0)
            return;

        if (selected != total) {
            MonoSingleton<RanchoBlastAnalyticsController>.Instance.SendLivesFriendsSelected(selected);
        } else {
            MonoSingleton<RanchoBlastAnalyticsController>.Instance.SendLivesAllFriendsSelected(total);
        }
    }
}
