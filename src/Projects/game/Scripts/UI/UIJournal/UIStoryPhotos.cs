/*
 * Journal photo tile. An unlocked photo shows its sprite, loaded by sprite name from the
 * "commonresources" bundle. A locked photo hides the image and shows the lock overlay.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIStoryPhoto : UIObject<StoryPhoto>
{
	public Image photoImage;

	public TMP_Text textElement;

	public GameObject goLocked;

	protected override void OnOriginSet()
	{
		UpdateImage();
	}

	public void UpdateImage()
	{
		if (base.Origin.Unlocked)
		{
			photoImage.enabled = true;
			photoImage.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", "StoryPhotos", base.Origin.SpriteName, "png", true);
			goLocked.SetActive(false);
		}
		else
		{
			photoImage.enabled = false;
			goLocked.SetActive(true);
		}
		// The caption is optional. When it is present, it is localized from the photo's text key
		// in the "Journal" table.
		if (textElement != null)
		{
			textElement.text = Language.Get(base.Origin.TextKey, "Journal");
		}
	}
}
