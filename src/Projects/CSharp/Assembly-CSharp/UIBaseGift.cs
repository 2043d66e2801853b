/*
 * Base gift view holding an icon, a text and a serialized GiftNode; subclasses override Origin to
 * refresh their display.
 */
using Gifts;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public abstract class UIBaseGift : MonoBehaviour
{
    public Image icon;
    public TMP_Text text;
    [SerializeField] 
    protected GiftNode origin;

    public virtual GiftNode Origin
    {
        get { return origin;}
        set { origin = value; }
    }
}
