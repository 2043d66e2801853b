// Stand-in for the iOS keychain plug-in (KeyChainBinding): keeps one service/account entry for the run.
public static class KeyChainBinding
{
    private static string _service;
    private static string _account;

    public static void SetKeyChainData(string service, string account)
    {
        _service = service;
        _account = account;
    }

    public static void GetKeyChainData(out string service, out string account)
    {
        service = _service;
        account = _account;
    }

    public static void DeleteKeyChainData()
    {
        _service = null;
        _account = null;
    }
}
