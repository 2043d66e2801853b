/*
 * Matches players with no deposits whose GetDaysWithoutPurchase count is within the inclusive
 * range from regmin to regmax; for example, 0 and 3 admit days 0 through 3.
 */
using SimpleJSON;

public class NonDepositorSegment : OfferSegment
{
    public override bool IsDepositor
    {
        get { return false; }
    }

    public int RegTimeMin { get; set; }
    public int RegTimeMax { get; set; }

    public override bool IsActive()
    {
        if (IAPHistory.IsDepositor())
            return false;

        if (!CheckRegDays())
            return false;

        return true;
    }

    public override void InitByJSON(JSONNode json)
    {
        base.InitByJSON(json);

        RegTimeMin = json["regmin"].AsInt;
        RegTimeMax = json["regmax"].AsInt;
    }

    private bool CheckRegDays()
    {
        int daysWithoutDeposit = IAPHistory.GetDaysWithoutPurchase();
        return daysWithoutDeposit >= RegTimeMin && daysWithoutDeposit <= RegTimeMax;
    }
}
