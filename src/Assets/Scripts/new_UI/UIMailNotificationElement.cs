/*
 * One mail button on the map. SwitchMailIcon enables either the closed or the opened image set,
 * and the reward image with the opened set. SetMail asks for the opened look when the mail has
 * exactly one reward. Clicking opens the lives inbox popup.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Представление одной кнопки почты на карте
/// </summary>
public class UIMailNotificationElement : MonoBehaviour
{
    [SerializeField] private Image[] _closedMailImages;
    [SerializeField] private Image[] _openedMailImages;
    [SerializeField] private Image _rewardImage;
    [SerializeField] private GameObject _countRoot;
    [SerializeField] private TMP_Text _countText;

    public Image mainImage;
    public Button button;

    private Mail _mail;

    /// <summary>
    /// A null mail is stored and the icons are left as they were.
    /// </summary>
    public void SetMail(Mail mail)
    {
        _mail = mail;
        if (mail == null)
            return;

        SwitchMailIcon(_mail.Rewards.Count == 1);
        if (_mail.Rewards.Count == 1)
        {
            _rewardImage.sprite = GetRewardSprite(_mail.Rewards[0]);
        }
    }

    /// <summary>
    /// The count badge shows only for two or more, though its text is updated for any count.
    /// </summary>
    public void SetCount(int count)
    {
        _countRoot.SetActive(count > 1);
        _countText.text = count.ToString();
    }

    public void SwitchMailIcon(bool opened)
    {
        foreach (var image in _closedMailImages)
        {
            image.enabled = !opened;
        }

        foreach (var image in _openedMailImages)
        {
            image.enabled = opened;
        }

        _rewardImage.enabled = opened;
    }

    private Sprite GetRewardSprite(MailRewardBase reward)
    {
        SwitchMailIcon(false);
        return null;
    }

    public void OnButtonClick()
    {        
        var mainUI = UIMainController.Instance;
        
        // The inbox window is looked up by the name "LivesInboxPopup" and opened directly.
        var inbox = mainUI.GetWindow<UILivesInboxPopup>("LivesInboxPopup");
        inbox.OpenWindow();
    }

    void OnCloseMailPopupWindow(PopupCallbackParameters par)
    {
    }
}
