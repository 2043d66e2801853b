/*
 * Connects to Google Play Games and saves in PlayerPrefs whether the player was connected, so the
 * choice carries across launches. InitAndConnect starts authentication only when the player asked
 * for it or when the saved flag says a connection existed. A successful result sets Connected and
 * saves True. Disconnect signs out and saves False, so automatic calls stop until a manual call
 * succeeds.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;

public static class GplayServices
{
	private const string CONNECTED_TO_GP_SAVE_KEY = "IsConnectedToGp";
	
	public static bool Connected;
	
	public static void InitAndConnect(bool prompt)
	{
		InitAndConnect(prompt, null);
	}

	public static void InitAndConnect(bool isManually = false, System.Action callBack = null)
	{
		// android > play market services
		if(Connected) return;
		
		// check if full connect manually
		var connectedCacheStr = PlayerPrefs.GetString(CONNECTED_TO_GP_SAVE_KEY);
		bool isConnectedCache;
		// A missing or unparsable value leaves isConnectedCache false.
		bool.TryParse(connectedCacheStr, out isConnectedCache);
		if(!isConnectedCache &&
			!isManually) return;
		
		try
		{
			// Activate the Google Play Games platform
			PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
				.RequireGooglePlus()
				.Build();
			PlayGamesPlatform.InitializeInstance(config);
			PlayGamesPlatform.DebugLogEnabled = true;
			PlayGamesPlatform.Activate();
			
			PlayGamesPlatform.Instance.localUser.Authenticate((success) =>
			{
				if (success) {
					Debug.Log("connection to gps succes");
					OnPlayerConnected();
				}
				else {
					Debug.Log("connection to gps failed");
				}
			});
		}
		catch (System.Exception)
		{
		}
		
		// Runs right after authentication is started, before its result arrives, and also when
		// setup threw.
		if (callBack != null)
			callBack();
	}
	
	private static void OnPlayerDisconnected()
	{
		Connected = false;
		PlayerPrefs.SetString(CONNECTED_TO_GP_SAVE_KEY, Connected.ToString());
	}
	
	private static void OnPlayerConnected()
	{
		Debug.Log("connected");
		Connected = true;
		PlayerPrefs.SetString(CONNECTED_TO_GP_SAVE_KEY, Connected.ToString());
	}
	
	public static void Disconnect()
	{
		PlayGamesPlatform.Instance.SignOut();
		OnPlayerDisconnected();
	}
}
