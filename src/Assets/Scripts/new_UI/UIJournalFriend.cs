/*
 * Displays one journal friend. Setting the origin loads its current sprite from the common bundle.
 * The text shows the localized name once unlocked and the placeholder name before that.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Firends
/// </summary>
public class UIJournalFriend : UIObject<JournalFriend>
{
    public Image photoImage;
    public TMP_Text textElement;

    protected override void OnOriginSet()
    {
        UpdateImage();
    }

    public void UpdateImage()
    {
        photoImage.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", "JournalFriends", Origin.CurrentSpriteName, "png");
        textElement.text = Origin.Unlocked ? Origin.LocalizedName : Origin.UnavailableName;
    }

}
