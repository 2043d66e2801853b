/*
 * Shows the reward's own UI text in the amount label.
 */
using TMPro;
using UnityEngine;

public class UIRewardItem : MonoBehaviour
{
    [SerializeField]
    private TMP_Text _amountText;

    public void SetReward(MailRewardBase reward)
    {
        _amountText.text = reward.GetUIText();
    }
}
