// Stand-in for the AppsFlyer SDK (AppsFlyer): the game only sets its debug switch, which is kept; nothing is sent.
public static class AppsFlyer
{
    public static bool IsDebug { get; private set; }

    public static void setIsDebug(bool shouldEnable)
    {
        IsDebug = shouldEnable;
    }
}
