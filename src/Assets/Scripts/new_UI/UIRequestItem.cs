using System.Linq;
using TMPro;
using UnityEngine;

// An incoming lives request, gift or mail in the lives inbox: its kind, the friend's name or the mail's title, and the count
// that it brings (lives, or the mail's first reward); a click hands it to the request's handler.
public class UIRequestItem : UIObject<RequestInfo>
{
    // The kinds' texts, by RequestInfo.RequestType (Request, Gift, Mail).
    private static readonly string[] KindTextKeys = { "LivesInbox.Request", "LivesInbox.Gift", "LivesInbox.Mail" };

    [SerializeField] private TMP_Text _kindText;
    [SerializeField] private TMP_Text _nameText;
    [SerializeField] private TMP_Text _countText;

    public UILivesInboxContainer InboxContainer { get; set; }

    protected override void OnOriginSet()
    {
        if (Origin == null)
        {
            return;
        }
        var mail = Origin.Type == RequestInfo.RequestType.Mail ? MonoSingleton<GameController>.Instance.MailSystem.GetMailById(Origin.MailId) : null;
        if (_kindText != null)
        {
            _kindText.text = Language.Get(KindTextKeys[(int)Origin.Type], "Common");
        }
        if (_nameText != null)
        {
            _nameText.text = mail != null ? Language.Get(mail.TitleTextKey, "Mails") : Origin.Sender != null ? Origin.Sender.Name : Origin.MailId;
        }
        if (_countText != null)
        {
            _countText.text = mail != null ? mail.Rewards.Select(r => r.GetUIText()).FirstOrDefault() : Origin.Count.ToString();
        }
    }

    public void OnClick()
    {
        if (Origin != null && Origin.OnItemClick != null)
        {
            Origin.OnItemClick(this);
        }
    }
}
