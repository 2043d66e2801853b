/*
 * Manages the map's mail notifications. It keeps two counters: heart notifications set from
 * outside, and mail notifications recounted from the GameController's mail ids on progress load
 * and on every mail event. The main mail button is shown while their sum is above zero and shows
 * the sum as its count. Start subscribes to the GameController and Facebook events, and OnDestroy
 * unsubscribes from them. Per-mail elements are tracked by mail id in a dictionary, and one is
 * destroyed when its mail is removed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Панель для уведомлений о почте на карте
/// </summary>
public class UINotificationsPanel : MonoBehaviour
{
    public UIAdvancedLayoutGroup advancedLayoutGroup;
    public UIHeartsNotificationElement heartsNotificationElement;
    public UIMailNotificationElement mailsNotificationElement;
    public UISaleNotificationContainer saleNotificationContainer;
    public UIMailNotificationElement notificationTemplate;

    /// <summary>
    /// Per-mail notification elements keyed by mail id.
    /// </summary>
    private Dictionary<string, UIMailNotificationElement> _list = new Dictionary<string, UIMailNotificationElement>();

    /// <summary>
    /// The panel shows the sum of these two counts; with 2 hearts and 1 mail the button is active
    /// and reads 3.
    /// </summary>
    private int _mailNotificationsCount;
    private int _heartsNotificationsCount;

    void Start()
    {
        // The events are wired before the first count, so later progress loads and mail changes
        // refresh the counter.
        GameController.Instance.ProgressLoaded += OnProgressLoaded;
        GameController.Instance.MailAdded += OnMailAdded;
        GameController.Instance.MailRemoved += OnMailRemoved;
        mailsNotificationElement.SwitchMailIcon(false);
        UpdateMailNotifications();

        FacebookActions.OnFbLogout += ResetHeartsNotifications;
        // Turns on the game server's automatic checker while this panel exists.
        GameServer.Instance.EnableAutoChecker();
    }

    void OnDestroy()
    {
        // The GameController may already be gone during shutdown, so its events are unsubscribed
        // only if it still exists.
        if (GameController.HasInstance)
        {
            GameController.Instance.ProgressLoaded -= OnProgressLoaded;
            GameController.Instance.MailAdded -= OnMailAdded;
            GameController.Instance.MailRemoved -= OnMailRemoved;
        }           

        FacebookActions.OnFbLogout -= ResetHeartsNotifications;
    }

    public UIMailNotificationElement GetMainElement()
    {
        return mailsNotificationElement;
    }

    /// <summary>
    /// Called from outside with the heart notification total; a Facebook logout sets it to zero.
    /// </summary>
    public void UpdateHeartsNotifications(int count)
    {
        _heartsNotificationsCount = count;
        mailsNotificationElement.gameObject.SetActive(_heartsNotificationsCount + _mailNotificationsCount > 0);
        mailsNotificationElement.SetCount(_heartsNotificationsCount + _mailNotificationsCount);
    }

    void ResetHeartsNotifications()
    {
        UpdateHeartsNotifications(0);
    }

    void UpdateMailNotifications()
    {
        // Before progress loads there is no mail list, so the mail counter keeps its old value;
        // OnProgressLoaded performs the first real count.
        if (!GameController.HasInstance || !GameController.Instance.IsProgressLoaded())
            return;

        var mails = GameController.Instance.GetMailIds();
        _mailNotificationsCount = mails.Count;
        mailsNotificationElement.gameObject.SetActive(_heartsNotificationsCount + _mailNotificationsCount > 0);
        mailsNotificationElement.SetCount(_heartsNotificationsCount + _mailNotificationsCount);
    }

    /// <summary>
    /// Picks the look for the combined count. A single notification shows the matching hearts or
    /// mail element, and a single mail shows the first id that resolves to a Mail, or closed icons
    /// if none does. Two or more show only the mail element, closed, with the total.
    /// </summary>
    void UpdateMailIcons()
    {
        var count = _heartsNotificationsCount + _mailNotificationsCount;

        if (count > 0)
        {
            if (count == 1)
            {
                heartsNotificationElement.gameObject.SetActive(_heartsNotificationsCount == 1);
                mailsNotificationElement.gameObject.SetActive(_mailNotificationsCount == 1);                

                if (_mailNotificationsCount == 1)
                {
                    var ids = GameController.Instance.GetMailIds();
                    Mail mail = null;
                    foreach(var id in ids)
                    {
                        mail = GameController.Instance.MailSystem.GetMailById(id);
                        if (mail != null)
                            break;
                    }

                    if (mail != null)
                    {
                        mailsNotificationElement.SetMail(mail);
                    }
                    else
                    {
                        mailsNotificationElement.SwitchMailIcon(false);
                    }
                }
            }
            else
            {
                heartsNotificationElement.gameObject.SetActive(false);
                mailsNotificationElement.gameObject.SetActive(true);
                mailsNotificationElement.SwitchMailIcon(false);
                mailsNotificationElement.SetCount(count);
            }
        }
        else
        {
            heartsNotificationElement.gameObject.SetActive(false);
            mailsNotificationElement.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Creates a layout element for one mail and returns null when the id has no mail.
    /// </summary>
    UIMailNotificationElement AddMailNotificationElement(string id)
    {
        var element = Instantiate(notificationTemplate.gameObject).GetComponent<UIMailNotificationElement>();
        var mail = GameController.Instance.MailSystem.GetMailById(id);
        if (mail == null)
            return null;

        element.SetMail(mail);
        // Parents the element without keeping its world position, then rebuilds the layout so it
        // takes its slot.
        element.transform.SetParent(advancedLayoutGroup.transform, false);
        element.gameObject.SetActive(true);

        advancedLayoutGroup.RebuildLayout();

        return element;
    }

    /// <summary>
    /// Ids with no tracked element are ignored.
    /// </summary>
    void RemoveNotificationElement(string id)
    {
        if(_list.ContainsKey(id))
        {
            var element = _list[id];
            Destroy(element.gameObject);
            _list.Remove(id);
        }
    }

    void OnProgressLoaded(GameEventArgs args)
    {
        UpdateMailNotifications();
    }

    void OnMailAdded(MailEventArgs args)
    {
        UpdateMailNotifications();
    }

    void OnMailRemoved(MailEventArgs args)
    {
        // The mail's element is removed first, and then the counter is recomputed from the
        // remaining ids.
        RemoveNotificationElement(args.MailId);
        UpdateMailNotifications();
    }
}
