/*
 * Offer card that shows the coin amount, an optional title icon, and one copy of a hidden template
 * for each booster and unlimited-lives reward. This booster row replaces the base prefab-based
 * reward row. The base UpdateElements calls the overridden UpdateRewardsElements, so every full
 * update rebuilds the booster row.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIDefaultBankOfferElement : UINewBankOfferElement
{
    [SerializeField] private GameObject _coinsElementRoot = null;
    [SerializeField] private TMP_Text _coinsTextElement = null;
    [SerializeField] private LayoutGroup _boostersGroup = null;
    [SerializeField] private UISpecialOfferReward _boosterRewardElementTemplate = null;
    [SerializeField] private Image _titleIcon = null;

    protected override void Init()
    {
        base.Init();
        // The template stays in the group as a hidden source for clones. This runs after the first
        // UpdateElements, and each clone is activated individually, so the clones stay visible.
        _boosterRewardElementTemplate.gameObject.SetActive(false);
    }
    
    public override void UpdateElements()
    {
        base.UpdateElements();
        var coinsReward = SpecialOffer.RewardsList.GetCoinsReward();

        // The coins block is hidden when there is no coins reward or its amount is zero.
        if(coinsReward!=null && coinsReward.GetAmount() > 0)
        {
            _coinsElementRoot.SetActive(true);
            _coinsTextElement.text = coinsReward.GetAmount().ToString();
        }
        else
        {
            _coinsElementRoot.SetActive(false);
        }
        
        var specialOfferSo = SpecialOffer.GetOfferSO();
        // Uses Unity object truthiness: the icon is replaced only when both the offer asset and
        // its titleIcon exist; otherwise the prefab's sprite stays.
        if (specialOfferSo && specialOfferSo.titleIcon)
        {
            _titleIcon.sprite = specialOfferSo.titleIcon;
        }
    }
    
    protected override void UpdateRewardsElements()
    {
        RefreshBoosters();
    }

    private void RefreshBoosters()
    {
        foreach (Transform tr in _boostersGroup.transform)
        {
            // The template is kept. Destroy is deferred to the end of the frame, so the loop still
            // walks every child.
            if (tr == _boosterRewardElementTemplate.transform)
            {
                continue;
            }
            Destroy(tr.gameObject);
        }

        var boosters = SpecialOffer.RewardsList.Rewards.Where(reward => reward is BoosterReward).Cast<BoosterReward>();
        foreach (var booster in boosters)
        {
            var item = Instantiate(_boosterRewardElementTemplate, _boostersGroup.transform);
            item.gameObject.SetActive(true);
            item.SetIcon(AutoCreatedScriptableObject<GameIconsSettings>.Asset.BoosterIcons[booster.BoosterType]);
            item.SetAmount(booster.GetAmount());
        }

        var unlimitedLifes = SpecialOffer.RewardsList.Rewards.Where(reward => reward is UnlimitedLivesReward).Cast<UnlimitedLivesReward>();
        foreach (var unlimitedLife in unlimitedLifes)
        {
            var item = Instantiate(_boosterRewardElementTemplate, _boostersGroup.transform);
            item.gameObject.SetActive(true);
            item.SetIcon(AutoCreatedScriptableObject<GameIconsSettings>.Asset.UlimitedLifes);
            item.SetAmount(unlimitedLife.GetAmount());
        }
    }
}
