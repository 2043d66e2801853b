/*
 * Clears the player's saved progress: with a Server instance present it logs out of Facebook and
 * shows the login button, then deletes data.json and settings.xml from persistent storage, saves a
 * fresh SaveUserData and wipes PlayerPrefs.
 */
using System.IO;
using Assets.Scripts.Core;
using UnityEngine;
using UnityEngine.UI;

public class ResetProgress : MonoBehaviour {

	public Text UUID;
	public Toggle EnableLogs; 
	// Use this for initialization
	void Start ()
	{
	}

	public void ResetPr() {
	    if (MonoSingleton<Assets.Scripts.Server.Server>.HasInstance)
	    {
	        FacebookActions.FacebookLogout();
	        MonoSingleton<SceneLoader>.Instance.ShowFacebookButton();
        }

		var dirInfo = new DirectoryInfo(Application.persistentDataPath);
		foreach (var fileInfo in dirInfo.GetFiles())
		{
			if ("data.json".Equals(fileInfo.Name) || "settings.xml".Equals(fileInfo.Name))
			{
				fileInfo.Delete();
			}
		}

	    GlobalStorageController.Instance.LocalStorage.SaveUserProgress(new SaveUserData());
	    
        PlayerPrefs.DeleteAll();
    }
}
