/// <summary>
/// Lazily created holder of one LocalStorage: the first Instance read builds it, and when general
/// settings set ClearIosKeychain the keychain data is removed at that moment.
/// </summary>
public class GlobalStorageController
{
    private static GlobalStorageController _instance;
    public LocalStorage LocalStorage { get; private set; }

    public static GlobalStorageController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GlobalStorageController();
            }
            return _instance;
        }
    }

    public GlobalStorageController()
    {
        LocalStorage = new LocalStorage();
        if (ResourceManager.GetGeneralSettings().ClearIosKeychain)
        {
            LocalStorage.ClearKeyChain();
        }
    }
}
