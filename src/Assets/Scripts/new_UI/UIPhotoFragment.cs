/*
 * Places a photo fragment at its stored anchored point and shows its sprite at the sprite's native
 * size.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPhotoFragment : UIObject<PhotoFragment>
{
    public Image fragmentImage;

    public void UpdateFragment()
    {
        var rT = transform as RectTransform;
        rT.anchoredPosition = new Vector2(Origin.PointX, Origin.PointY);

        fragmentImage.sprite = Origin.Sprite;
        fragmentImage.SetNativeSize();
    }
}
