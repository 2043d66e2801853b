/*
 * Gift view for a chapter reward that loads its chapter sprite from an asset bundle when first
 * needed.
 */
using Gifts;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIChapterRewardGift : UIBaseGift
{
    public string chapterSpriteName;

    public string bundleName;

    public string fullPath;

    private Sprite chapterImage;
    
    public override GiftNode Origin
    {
        get { return base.Origin; }
        set { base.Origin = value;}
    }

    public Sprite ChapterImage
    {
        get
        {
            // Loads on first read and caches it; because of Unity's object bool check, a destroyed
            // sprite is loaded again. fullPath and chapterSpriteName are joined with no separator,
            // so fullPath must end with one.
            if (!chapterImage)
            {
                chapterImage = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<Sprite>(
                    bundleName, 
                    fullPath + chapterSpriteName);
            }
            return chapterImage;
        }
    }
}
