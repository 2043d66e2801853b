/*
 * Notification badge that shows the pending heart messages count and opens the lives inbox popup
 * when clicked.
 */
using TMPro;
using UnityEngine;

public class UIHeartsNotificationElement : MonoBehaviour
{
    public TMP_Text heartsMessagesTextElement;

    private int _messagesCount;

    public void UpdateElement(int messagesCount)
    {
        // A count of zero or less hides the whole badge.
        if (messagesCount > 0)
        {
            gameObject.SetActive(true);
            heartsMessagesTextElement.text = messagesCount.ToString();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void OnButtonClick()
    {
        UILivesInboxPopup uiLivesInboxPopup = UIMainController.Instance.GetWindow<UILivesInboxPopup>("LivesInboxPopup");
        uiLivesInboxPopup.OpenWindow();
    }
}
