/*
 * Keeps string values in one JSON object stored in the keychain, read lazily on first access and
 * cached; a change rewrites the whole object under a fixed key.
 */
using SimpleJSON;

public class IOSKeyChainStorage
{
    const string FY_APP_KEY = "fyappkey";

    JSONClass _cachedData;

    public IOSKeyChainStorage()
    {
    }

    public string GetData(string key)
    {
        if(_cachedData is null)
		{
			_cachedData = GetAllData();
        }
		return _cachedData[key];
    }

    public void SetData(string key, string data)
    {
        if(_cachedData is null)
        {
            _cachedData = GetAllData();
        }

        // Writes only when the value differs; data must not be null, since Equals is called on it.
        if (!data.Equals(_cachedData[key]))
        {
            _cachedData[key] = data;
            SaveAllData();
        }
    }

    public void RemoveAllData()
    {
        // Dropping the cache makes the next access reload from the keychain.
        _cachedData = null;
		KeyChainBinding.DeleteKeyChainData();
    }

    JSONClass GetAllData()
    {
        // No stored data, or text that cannot be parsed, yields an empty object.
        var obj = new JSONClass();
        string service, account;
		KeyChainBinding.GetKeyChainData(out service, out account);
        if (service != null)
        {
            try
            {
                var json = JSONNode.Parse(account);
                obj = json.AsObject;
            }catch(System.Exception ex)
            {
                UnityEngine.Debug.LogError("Cant parse keychain json! " + ex.Message);
            }
        }

        return obj;
    }

    void SaveAllData()
	{
		KeyChainBinding.SetKeyChainData(FY_APP_KEY, _cachedData.ToString());
    }
}
