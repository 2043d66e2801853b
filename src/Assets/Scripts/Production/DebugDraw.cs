/*
 * On Awake, Entry applies runtime options from the general settings: background running, screen
 * sleep timeout and logging, with device details logged only when logging is on. On Start it
 * connects the Play services, on Android only.
 */
using JetBrains.Annotations;
using UnityEngine;

public class Entry : MonoBehaviour
{
    [UsedImplicitly]
    void Awake()
    {
        Application.runInBackground = true;
        Screen.sleepTimeout = (int)ResourceManager.GetGeneralSettings().ScreenSleepTimeout;
        Debug.Log("SystemMemorySize: " + SystemInfo.systemMemorySize);
        Debug.logger.logEnabled = ResourceManager.GetGeneralSettings().LogsEnabled;
        // Vsync is turned off so that the targetFrameRate of 60 set next takes effect.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;


        if (ResourceManager.GetGeneralSettings().LogsEnabled) {
            Debug.Log("Device Model: " + SystemInfo.deviceModel);
            Debug.Log("Device Name: " + SystemInfo.deviceName);
            Debug.Log("Device Type: " + SystemInfo.deviceType);
            Debug.Log("Device Unique Identifier: " + SystemInfo.deviceUniqueIdentifier);
        }
    }

    void Start()
    {
	    if (Application.platform == RuntimePlatform.Android)
	    {
		    GplayServices.InitAndConnect(false, null);
	    }
    }
}
