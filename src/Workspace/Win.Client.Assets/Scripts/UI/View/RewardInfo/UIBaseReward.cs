/*
 * Shows one reward's icon and amount, choosing the icon from the reward's runtime type.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBaseReward : MonoBehaviour
{
    public Image RewardIcon;
    public TMP_Text RewardAmount;
    public RectTransform IconPos;

    public void Set(BaseReward reward)
    {
        string text = string.Empty;
        Sprite sprite = null;
        string amount = string.Empty;

        amount = reward.GetAmount().ToString();

        if (reward is CoinsReward)
        {
            sprite = GameIconsSettings.Asset.CurrencyIcons[SoftCurrencyType.Coins];
        }
        else if (reward is BoosterReward)
        {
            // A failing booster icon lookup is caught, so the icon stays empty while the amount is
            // still shown.
            try
            {
                sprite = GameIconsSettings.Asset.BoosterIcons[(reward as BoosterReward).BoosterType];
            }
            catch { }
        }
        else if (reward is UnlimitedLivesReward)
        {
            sprite = GameIconsSettings.Asset.UlimitedLifes;
            // Unlimited lives are shown in minutes, so an amount of 30 becomes "30 min".
            amount = $"{reward.GetAmount()} {"min"}";
        }

        // Reward types not matched above get no sprite and the plain amount. Either display
        // element may be unassigned, and each is set only if present.
        if (RewardIcon != null)
        {
            RewardIcon.sprite = sprite;
        }

        if (RewardAmount != null)
        {
            RewardAmount.text = amount;
        }
    }
}
