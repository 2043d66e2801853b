/*
 * Sets a sprite at native size and offsets the image so that the sprite's pivot sits on the anchor
 * point.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class UIImageWithAnchor : MonoBehaviour
{
    public bool ignoreX;
    public bool ignoreY;
    public void SetSprite(Sprite sprite)
    {
        Image image = GetComponent<Image>();
        image.sprite = sprite;
        image.SetNativeSize();
        var rectTransform = (RectTransform) transform;
        
        // E.g. a pivot x of 50 at 200 pixels per unit gives 50*100/200 = 25, so x becomes -25, or
        // 25 when the X scale is negative.
        var correction = 100F/sprite.pixelsPerUnit;

        var x = ignoreX ? rectTransform.anchoredPosition.x : -Mathf.Sign(rectTransform.localScale.x)*sprite.pivot.x*correction;
        var y = ignoreY ? rectTransform.anchoredPosition.y : -Mathf.Sign(rectTransform.localScale.y) * sprite.pivot.y * correction;
        rectTransform.anchoredPosition = new Vector2(x, y);
    }
}
