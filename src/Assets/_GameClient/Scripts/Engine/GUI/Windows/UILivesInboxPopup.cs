/*
 * Lists incoming life requests, gifts and mail items from MessagesManager and handles them one at
 * a time or all at once. Opening clears the list, registers OnGotRequests as the only
 * OnRequestsReady handler and starts the receiver; closing unregisters it. Clicking an item claims
 * a mail, accepts a gift if the heart limit allows, or sends a life back to an asker. The item is
 * then removed, and the popup closes once the list is empty. Process first sends lives to every
 * asker, then, through the send callback, accepts gifts and mails and closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UILivesInboxPopup : UIPopupWindow
{
    public UILivesInboxContainer RequestsContainer;

    /// <summary>
    /// Replaced on each successful OnGotRequests. The list passed to OpenPopupCustom is kept only
    /// until then.
    /// </summary>
    public List<RequestInfo> Requests;
    [SerializeField] private GameObject _requestsBlock;
    [SerializeField] private GameObject _lostConnectionBlock;

    public void OpenPopupCustom(List<RequestInfo> list)
    {
        Requests = list;
        OpenPopup(delegate (PopupCallbackParameters x) { });
    }

    protected override void CreateWindow()
    {
        base.CreateWindow();
        RequestsContainer.Init();
    }

    public override void OpenWindow()
    {
        base.OpenWindow();

        _lostConnectionBlock.SetActive(false);
        _requestsBlock.SetActive(true);
        RequestsContainer.ClearContainer();

        // Assignment, not +=, makes this popup the only receiver of request updates while it is
        // open. CloseWindow sets the handler back to null.
        SimpleMonoSingleton<MessagesManager>.Instance.OnRequestsReady = OnGotRequests;
        SimpleMonoSingleton<MessagesManager>.Instance.StartMessagesReceiver();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        SimpleMonoSingleton<MessagesManager>.Instance.OnRequestsReady = null;
    }

    private void OnGotRequests(bool error, List<RequestInfo> requests)
    {
        // The lost-connection view is shown only when an error comes with no requests. An error
        // that still brings requests shows them as usual.
        if (error && requests.Count == 0)
        {
            RequestsContainer.ClearContainer();
            _lostConnectionBlock.SetActive(true);
            _requestsBlock.SetActive(false);
        }
        else
        {
            Requests = requests;
            Requests.ForEach(delegate (RequestInfo x)
            {
                // Each request gets this popup's click handler before the container builds items
                // from them.
                x.OnItemClick = ItemClicked;
            });
            RequestsContainer.UpdateContainer(Requests);
        }
    }

    private void ItemClicked(UIRequestItem info)
    {
        if (info.Origin.Type == RequestInfo.RequestType.Mail)
        {
            var mail = MonoSingleton<GameController>.Instance.MailSystem.GetMailById(info.Origin.MailId);
            MonoSingleton<GameController>.Instance.ClaimMail(mail, false);
            RequestsContainer.Remove(info);
            CheckForClose();
        }
        else if (info.Origin.Type == RequestInfo.RequestType.Gift)
        {
            // A gift is accepted only while below the heart limit. At the limit, the inbox closes
            // and the lives popup opens instead, and the gift item is left in place.
            if (!MonoSingleton<GameController>.Instance.IsHeartsLimitReached())
            {
                SimpleMonoSingleton<MessagesManager>.Instance.AcceptGift(new List<string> { info.Origin.Sender.Id });
                MonoSingleton<GameController>.Instance.AddHearts(1, CurrencySource.Gift);
                RequestsContainer.Remove(info);
                RanchoBlastAnalytics.RanchoBlastAnalyticsController.Instance.LivesReceived(1);
                CheckForClose();
            }
            else
            {
                CloseWindow();
                UILivesPopup windowLivesPopup = UIMainController.Instance.GetWindow<UILivesPopup>("LivesPopup");
                windowLivesPopup.OpenPopup(delegate (PopupCallbackParameters x) { });
            }
        }
        else
        {
            // For an ask, the close check runs as the send callback. The request is closed and the
            // item removed right away.
            SimpleMonoSingleton<MessagesManager>.Instance.SendLives(new List<string> { info.Origin.Sender.Id }, true, CheckForClose);
            SimpleMonoSingleton<MessagesManager>.Instance.CloseRequest(new List<string> { info.Origin.Sender.Id });
            RequestsContainer.Remove(info);
        }
    }

    private void CheckForClose()
    {
        // Closes as soon as the last item has been removed.
        if (RequestsContainer.GetAllItems().Count <= 0)
        {
            CloseWindow();
        }
    }

    public void Process()
    {
        // Only Ask items are collected. Lives go to all askers in one call with AcceptAllGifts as
        // its completion callback. When there are no askers, AcceptAllGifts runs directly.
        List<string> askers = new List<string>();
        RequestsContainer.Foreach(delegate (UIRequestItem x)
        {
            if (x.Origin.Type == RequestInfo.RequestType.Ask)
            {
                askers.Add(x.Origin.Sender.Id);
            }
        });

        if (askers.Count > 0)
        {
            SimpleMonoSingleton<MessagesManager>.Instance.SendLives(askers, true, AcceptAllGifts);
            SimpleMonoSingleton<MessagesManager>.Instance.CloseRequest(askers);
        }
        else
        {
            AcceptAllGifts();
        }
    }

    private void AcceptAllGifts()
    {
        // Gifts are accepted one at a time while the heart limit allows. With three gifts and room
        // for two hearts, two are accepted and the third is skipped. The running count is reported
        // to analytics once.
        int addedHearts = 0;
        RequestsContainer.Foreach(delegate (UIRequestItem x)
        {
            if (x.Origin.Type == RequestInfo.RequestType.Gift)
            {
                if (!MonoSingleton<GameController>.Instance.IsHeartsLimitReached())
                {
                    addedHearts += 1;
                    SimpleMonoSingleton<MessagesManager>.Instance.AcceptGift(new List<string> { x.Origin.Sender.Id });
                    MonoSingleton<GameController>.Instance.AddHearts(1, CurrencySource.Gift);
                }
            }
            else if (x.Origin.Type == RequestInfo.RequestType.Mail)
            {
                var mail = MonoSingleton<GameController>.Instance.MailSystem.GetMailById(x.Origin.MailId);
                // Mail ids that no longer resolve to a mail are skipped.
                if (mail != null)
                    MonoSingleton<GameController>.Instance.ClaimMail(mail, false);
            }
        });
        if (addedHearts > 0)
        {
            RanchoBlastAnalytics.RanchoBlastAnalyticsController.Instance.LivesReceived(addedHearts);
        }
        CloseWindow();
        // After closing, the lives popup opens only if this pass added hearts and the limit is now
        // reached.
        if (addedHearts > 0 && MonoSingleton<GameController>.Instance.IsHeartsLimitReached())
        {
            UILivesPopup windowLivesPopup = UIMainController.Instance.GetWindow<UILivesPopup>("LivesPopup");
            windowLivesPopup.OpenPopup(delegate (PopupCallbackParameters x) { });
        }
    }

    private void AcceptAllGiftsAndClose()
    {
        AcceptAllGifts();
        CloseWindow();
    }
}
