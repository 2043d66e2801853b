/*
 * Matches players who have paid before. IsActive needs IAPHistory to report a depositor and the
 * days since the last purchase to be within [ldtmin, ldtmax]. The last and the largest deposit
 * must each fall in a half-open [min, max) range, with all bounds read from JSON.
 */
using SimpleJSON;

public class DepositorSegment : OfferSegment
{
    public override bool IsDepositor
    {
        get { return true; }
    }

    public int LastDepositTimeMin { get; set; }
    public int LastDepositTimeMax { get; set; }

    public float LastDepositValueMin { get; set; }
    public float LastDepositValueMax { get; set; }

    public float MaxDepositValueMin { get; set; }
    public float MaxDepositValueMax { get; set; }

    public override bool IsActive()
    {
        if (!IAPHistory.IsDepositor())
            return false;

        if (!CheckLastDepositTime())
            return false;

        if (!CheckLastDepositValue())
            return false;

        if (!CheckMaxDepositValue())
            return false;

        return true;
    }

    public override void InitByJSON(JSONNode json)
    {
        base.InitByJSON(json);

        LastDepositTimeMin = json["ldtmin"].AsInt;
        LastDepositTimeMax = json["ldtmax"].AsInt;

        LastDepositValueMin = json["ldvmin"].AsFloat;
        LastDepositValueMax = json["ldvmax"].AsFloat;

        MaxDepositValueMin = json["mdvmin"].AsFloat;
        MaxDepositValueMax = json["mdvmax"].AsFloat;
    }
    
    private bool CheckLastDepositTime()
    {
        int daysWithoutDeposit = IAPHistory.GetDaysWithoutPurchase();
        // Both bounds are inclusive: ldtmin 3 and ldtmax 7 accept 3 through 7 days.
        return daysWithoutDeposit >= LastDepositTimeMin && daysWithoutDeposit <= LastDepositTimeMax;
    }

    private bool CheckLastDepositValue()
    {
        float lastDepositValue = IAPHistory.LastDepositValue;

        // A zero value counts as 0.99, so a range like min 0.5 and max 5 still admits it.
        if (lastDepositValue == 0)
            lastDepositValue = 0.99f;

        return lastDepositValue >= LastDepositValueMin && lastDepositValue < LastDepositValueMax;
    }

    private bool CheckMaxDepositValue()
    {
        float maxDepositValue = IAPHistory.MaxDepositValue;

        if (maxDepositValue == 0)
            maxDepositValue = 0.99f;

        // The upper bound is exclusive, unlike the day check: a max of 10 rejects exactly 10.
        return maxDepositValue >= MaxDepositValueMin && maxDepositValue < MaxDepositValueMax;
    }
}
