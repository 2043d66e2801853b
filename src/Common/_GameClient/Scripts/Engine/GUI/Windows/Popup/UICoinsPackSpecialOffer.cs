/*
 * A special-offer popup that, after the base elements update, writes the offer's coin reward
 * amount into its coin label.
 */
using TMPro;
using UnityEngine;

public class UICoinsPackSpecialOffer : UISpecialOfferPopup
{
    public override void UpdateElements()
    {
        base.UpdateElements();

        CoinsReward coinsReward = _specialOffer.RewardsList.GetCoinsReward();
        _coinsTextElement.text = coinsReward.GetAmount().ToString();
    }

    [SerializeField] private TMP_Text _coinsTextElement;
}
