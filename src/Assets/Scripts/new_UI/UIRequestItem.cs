using TMPro;
using UnityEngine;

// An incoming lives request, gift or mail in the lives inbox; a click hands it to the request's handler.
public class UIRequestItem : UIObject<RequestInfo>
{
    [SerializeField] private TMP_Text _nameText;
    [SerializeField] private TMP_Text _countText;

    public UILivesInboxContainer InboxContainer { get; set; }

    protected override void OnOriginSet()
    {
        if (Origin == null)
        {
            return;
        }
        if (_nameText != null)
        {
            _nameText.text = Origin.Sender != null ? Origin.Sender.Name : Origin.MailId;
        }
        if (_countText != null)
        {
            _countText.text = Origin.Count.ToString();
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
