/*
 * Gift view whose Origin setter also shows the gift value as "x" followed by the value.
 */
using Gifts;

public class UIAdsRewardGift : UIBaseGift
{
    public override GiftNode Origin
    {
        get { return origin;}
        set
        {
            origin = value;
            text.text = "x" + origin.Value;
        }
    }
}
