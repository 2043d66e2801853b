/*
 * Offer card that adds the offer's coin amount to the base texts; a coins reward is expected to
 * exist.
 */
using TMPro;
using UnityEngine;

public class UINewBankCoinsOfferElement : UINewBankOfferElement
{
    [SerializeField] private TMP_Text _coinsTextElement = null;
    
    public override void UpdateElements()
    {
        base.UpdateElements();
        var coinsReward = SpecialOffer.RewardsList.GetCoinsReward();
        _coinsTextElement.text = coinsReward.GetAmount().ToString();
    }
}
