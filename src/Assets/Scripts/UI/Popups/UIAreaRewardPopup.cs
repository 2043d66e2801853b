/*
 * Shows an area's photo and a currency reward. SetData stores the amount and currency type, and
 * CloseWindow grants them through GameController.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIAreaRewardPopup : UIPopupWindow
{
    public Image areaImage;
    public TMP_Text titleTextElement, textElements, buttonTextElement;
    public UICurrencyItem currencyItem;
    public UIAreaRewardPopup()
    {

    }

    private string areaId;
    private int rewardValue;
    private SoftCurrencyType currencyType;

    public override void OpenWindow()
    {
        base.OpenWindow();
    }

    public override void CloseWindow()
    {
        // The amount is zeroed after it is granted, so closing again adds nothing until SetData
        // sets a new reward. Zero or negative values are never granted.
        if (rewardValue > 0)
        {
            MonoSingleton<GameController>.Instance.AddRewardCurrency(rewardValue, currencyType, CurrencySource.None);
            rewardValue = 0;
        }
        base.CloseWindow();
    }

    public void SetData(string areaID, int value, SoftCurrencyType type)
    {
        areaId = areaID;
        rewardValue = value;
        currencyType = type;
        // The photo is loaded under the name "photo_" followed by the area id.
        areaImage.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", "UI/AreasPhoto", "photo_" + areaID);

        currencyItem.gameObject.SetActive(true);
        currencyItem.SetText(value.ToString());
        currencyItem.SetType(type);
    }

}
