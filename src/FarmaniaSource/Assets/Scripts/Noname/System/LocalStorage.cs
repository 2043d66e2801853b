/*
 * Persists the save object to data.json under persistentDataPath through a string cipher, keeping
 * the last read or written copy in memory; the game token, game id and last save date go to
 * PlayerPrefs instead. Reads and writes share that cached copy, so a forced read replaces whatever
 * was cached.
 */
using System.IO;
using System.Text;
using UnityEngine;

public class LocalStorage
{
    /// <summary>
    /// Once set by Disable, SaveUserProgress writes nothing for the rest of this instance's life.
    /// </summary>
    private bool _disabled;
	private IOSKeyChainStorage _iosKeyChain = new IOSKeyChainStorage();

	public bool DontEncryptLocalSaves
	{
		get
		{
			return true;
        }
    }

    SaveUserData CachedSavesData { get; set; }

    /// <summary>
    /// Returns the cached copy unless forceRead is true or nothing is cached; the result is null
    /// when the file is absent or cannot be read.
    /// </summary>
    public SaveUserData GetLocalSaves(bool forceRead = false)
    {
        if(CachedSavesData is null || forceRead)
        {
            CachedSavesData = ReadLocalSaves();
        }

        return CachedSavesData;
    }

    public void SaveUserProgress(SaveUserData savesData)
    {
        if (_disabled)
        {
            return;
        }

        var data = SerializationUtils.Serialize(savesData);
        // The cache takes the new object before the file is written, so it is current even if the
        // write throws.
        CachedSavesData = savesData;
        WriteLocalSaves(data);
    }

    public void Disable()
    {
        _disabled = true;
    }

    public void ClearKeyChain()
    {
        _iosKeyChain.RemoveAllData();
    }

    public string GetGameToken()
	{
		string data = null;
        data = PlayerPrefs.GetString(Constants.GetKeyGameToken(), null);

		return data;
    }

    public void SaveGameToken(string token)
    {
        PlayerPrefs.SetString(Constants.GetKeyGameToken(), token);
    }

    public string GetGameId()
	{
		string data = null;
		data = PlayerPrefs.GetString(Constants.GetKeyGameId(), null);

		return data;
	}

    public void SaveGameId(string token)
    {
        PlayerPrefs.SetString(Constants.GetKeyGameId(), token);
    }

    public string GetFirstDeviceId()
    {
        return string.Empty;
    }

    public long GetLastSaveDate()
    {
        string getValue = PlayerPrefs.GetString("last_save_date");
        long result;
        // Missing or non-numeric text returns -1.
        if (!long.TryParse(getValue, out result))
        {
            return -1;
        }
        return result;
    }

    public void SetLastSaveDate(long value)
    {
        PlayerPrefs.SetString("last_save_date", value.ToString());
    }

    private SaveUserData ReadLocalSaves()
    {
        SaveUserData savedData = null;
        if(File.Exists(Application.persistentDataPath + "/data.json"))
        {
            var dataContent = Encoding.UTF8.GetString(File.ReadAllBytes(Application.persistentDataPath + "/data.json"));
            try
            {
                dataContent = EncryptStringSample.StringCipher.Decrypt(dataContent, "SAVE_ENCRYPTION_KEY");
                savedData = SerializationUtils.Deserialize<SaveUserData>(dataContent);
            }catch(System.Exception ex)
            {
                Debug.LogErrorFormat("Cant parse json! {0} {1}", ex.Message, ex.StackTrace);
            }
        }

		// The save date stored in PlayerPrefs overrides the one inside the file.
		if (savedData != null)
        {
            savedData.userData.lastSaveTime = GetLastSaveDate();
        }

        return savedData;
    }

    public void WriteLocalSaves(string data)
    {
        data = EncryptStringSample.StringCipher.Encrypt(data, "SAVE_ENCRYPTION_KEY");
        WriteLocalSaves(Encoding.UTF8.GetBytes(data));
    }

    private void WriteLocalSaves(byte[] bytes)
    {
        // Empty content leaves the existing file untouched; otherwise File.Create replaces it
        // whole.
        if (bytes.Length < 1)
        {
            return;
        }

        if(string.IsNullOrEmpty(Application.persistentDataPath) && ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.LogError("APP PERS DATAPATH IS NULL OR EMPTY");
        }

        FileStream fs = File.Create(Application.persistentDataPath + "/data.json");
        fs.Write(bytes, 0, bytes.Length);
        fs.Flush();
        fs.Close();
    }
}
