/// <summary>
/// Analytics enums; only PnType has members, UNDEFINED and GCM.
/// </summary>
public static class AnalyticsEnums
{
    public enum SNTypeEnum
    {
    }

    public enum SnType
    {
    }

    public enum PnType
    {
        UNDEFINED,
        GCM
    }

    public enum BonusType
    {
    }
}
