/*
 * Text helpers that fill player input into dialogue text and format a count of seconds as a clock.
 */
using System;

public static class TextUtils
{
    // Puts what the player typed in (GameController.SetUserInput) in place of "{key}" marks.
    public static string ReplaceDialogueTextByUserInput(string text)
    {
        // Null or empty text, or no GameController instance, returns the text unchanged.
        if (string.IsNullOrEmpty(text) || !MonoSingleton<GameController>.HasInstance)
        {
            return text;
        }
        foreach (var input in MonoSingleton<GameController>.Instance.GetUserInputDict())
        {
            // Replacements run one after another, so if an inserted value itself holds a {key}
            // mark, a later key in the loop replaces it again.
            text = text.Replace("{" + input.key + "}", input.name);
        }
        return text;
    }

    public static string SecondsToText(int seconds)
    {
        // Negative counts become zero.
        var time = TimeSpan.FromSeconds(Math.Max(0, seconds));
        // Hours appear only from one hour up: 3725 gives 01:02:05 and 125 gives 02:05. Past 99
        // hours the hour field grows, so 360000 gives 100:00:00.
        if (time.TotalHours >= 1)
        {
            return string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
        }
        return string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds);
    }
}
