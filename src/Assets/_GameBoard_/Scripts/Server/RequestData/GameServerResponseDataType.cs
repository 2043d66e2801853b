/// <summary>
/// Kind of response data: empty, JSONClass or JSONArray.
/// </summary>
public enum GameServerResponseDataType
{
    Empty,
    JSONClass,
    JSONArray
}
