/*
 * Shows the previous product's coin amount as the main number and this offer's extra coins as a
 * separate badge. The offer must be a StoreSpecialOffer with a previous product.
 */
using TMPro;
using UnityEngine;

public class UINewBankAdditionalCoinsOfferElement : UINewBankOfferElement
{
    [SerializeField] private TMP_Text _coinsTextElement = null;
    [SerializeField] private GameObject _goAdditionalCoinsReward = null;
    [SerializeField] private TMP_Text _additionalCoinsElement = null;
    
    public override void UpdateElements()
    {
        base.UpdateElements();
        var coinsReward = SpecialOffer.RewardsList.GetCoinsReward();
        var storeSpecialOffer = SpecialOffer as StoreSpecialOffer;
        var iapProductPrevious = storeSpecialOffer.GetPreviousIAPProduct();
        var coinsRewardPrevious = iapProductPrevious.RewardsList.GetCoinsReward();

        _coinsTextElement.text = coinsRewardPrevious.GetAmount().ToString();
        
        var additionalAmount = coinsReward.GetAmount() - coinsRewardPrevious.GetAmount();
        
        // Only zero hides the badge: 1200 against 1000 shows 200, and 900 against 1000 would show
        // -100.
        if (additionalAmount != 0)
        {
            _goAdditionalCoinsReward.SetActive(true);
            _additionalCoinsElement.text = (coinsReward.GetAmount() - coinsRewardPrevious.GetAmount()).ToString();
        }
        else
        {
            _goAdditionalCoinsReward.SetActive(false);
        }
    }
}
