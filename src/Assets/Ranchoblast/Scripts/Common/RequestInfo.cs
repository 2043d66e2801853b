/*
 * One entry of the incoming list: either a friend's request or gift with sender and grouped count,
 * or a mail entry with only MailId.
 */
using UnityEngine;

public class RequestInfo
{
    public int Count;
    public FacebookActions.FriendInfo Sender;
    public RequestType Type;
    public string MailId;

    public System.Action<UIRequestItem> OnItemClick;

    public RequestInfo(FacebookActions.FriendInfo sender, RequestType type, int count)
    {
        Sender = sender;
        Type = type;
        Count = count;
    }

    public RequestInfo(string mailId)
    {
        MailId = mailId;
        Type = RequestType.Mail;
    }

    public enum RequestType
    {
        Request,
        /// <summary>
        /// Ask has the same value as Request.
        /// </summary>
        Ask = Request,
        Gift,
        Mail
    }
}
