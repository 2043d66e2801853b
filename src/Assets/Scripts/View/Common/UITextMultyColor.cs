/*
 * Joins two text parts, each preceded by a color tag made from its pair's Value, e.g.
 * ("A","#FF0000") and ("B","#922500") give "<color=#FF0000>A<color=#922500>B".
 */
using System.Collections.Generic;

public static class UITextMultyColor
{
    public const string COLOR_BROWN_KEY = "#922500";
    public const string COLOR_RED_KEY = "#FF0000";
    public const string COLOR_LIGHT_RED_KEY = "#FF4E4E";

    public static string GetStringWithColorKeys(KeyValuePair<string, string> firstPartData, KeyValuePair<string, string> secondPartData)
    {
            return GetTagFromColor(firstPartData.Value)+ firstPartData.Key
            + GetTagFromColor(secondPartData.Value)+ secondPartData.Key;
    }
    private static string GetTagFromColor(string color)
    {
        // The key placeholder in the tag is swapped for the given color string.
        var tag = "<color="+"key"+">";
        return tag.Replace("key", color);
    }
}
