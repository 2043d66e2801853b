/*
 * Groups a temporary payments JSON array, request and gift counts, and ts.
 */
using SimpleJSON;

public struct CheckData
{
    public JSONArray tempPaymentsArray;
    public int requestsCount;
    public int giftsCount;
    public long ts;
}
