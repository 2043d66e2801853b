/*
 * Row in a special offer's reward list that shows an icon and an amount.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UISpecialOfferReward : MonoBehaviour
{
	[SerializeField]
	private TMP_Text _rewardTextElement;

	[SerializeField]
	private Image _rewardIcon;

	public void SetAmount(int amount)
	{
		// For example, an amount of 3 shows as "x3".
		_rewardTextElement.text = $"x{amount}";
	}

	public void SetIcon(Sprite sprite)
	{
		_rewardIcon.sprite = sprite;
	}
}
