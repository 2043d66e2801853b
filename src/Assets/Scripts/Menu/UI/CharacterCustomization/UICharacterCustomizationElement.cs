/*
 * One shop item cell. It shows the item's icon in both the normal and locked images. UpdateStatus
 * asks each status widget whether it applies and shows or hides it. For feed items, UpdateTimes
 * shows the feed cooldown in minutes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Shop;
using System;

public class UICharacterCustomizationElement : UIObject<ShopItem>
{
    [SerializeField]
    private UICharacterCustomizationElementStatus[] _statuses;
    [SerializeField]
    private Image _mainImg;
    [SerializeField]
    private Image _lockedImg;
    [SerializeField]
    private TMP_Text _culldown;

    protected override void OnOriginSet()
    {
        _mainImg.sprite = Origin.GetIconSprite();
        _lockedImg.sprite = Origin.GetIconSprite();
    }

    public void UpdateStatus()
    {
        var status = Origin.status;
        // Each widget decides independently, so several or none may show; passing this lets a
        // widget refresh the cell after a purchase.
        for (int i = 0; i < _statuses.Length; i++)
        {
            var element = _statuses[i];
            if (element.ShouldDisplay(Origin))
            {
                element.Activate(Origin, this);
            }
            else
            {
                element.Deactivate();
            }
        }
    }

    public void UpdateTimes()
    {
        var feeding = Origin as CharacterFeedingShopItem;
        if (feeding != null)
        {
            if (string.IsNullOrEmpty(Origin.key))
            {
                return;
            }

            var feedAsset = MonoSingleton<FeedingController>.Instance.GetFeedAssetByFeedName(Origin.key);
            var timeSpan = TimeSpan.FromSeconds(feedAsset.CooldownInSecs);
            // Shows total minutes with two decimals: a 90-second cooldown shows "1.50m".
            _culldown.text = string.Format("{0:N2}m", timeSpan.TotalMinutes);
        }
    }
}
